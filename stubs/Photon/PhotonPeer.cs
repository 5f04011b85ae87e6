// Stand-in for the Photon client library (ExitGames.Client.Photon), see README.
// A PhotonPeer over one TCP connection; frames as in PhotonFrame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
	public class PhotonPeer
	{
		private readonly IPhotonPeerListener _listener;
		private readonly object _lock = new object();
		private readonly object _writeLock = new object();
		private readonly Queue<object> _incoming = new Queue<object>();

		private TcpClient _client;
		private NetworkStream _stream;
		private bool _active;
		private bool _connected;
		// bumped by each Connect and Disconnect: the thread of an older connection drops what it reads
		private int _generation;

		/// <summary>
		/// protocolType is ignored in this stub, which always connects over TCP, while the Photon
		/// library picks its transport from it.
		/// </summary>
		public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
		{
			_listener = listener;
		}

		// serverAddress is "host:port"; the result comes through Service(): Connect, or ExceptionOnConnect then Disconnect.
		public bool Connect(string serverAddress, string applicationName)
		{
			int generation;
			lock (_lock)
			{
				if (_active)
				{
					return false;
				}
				_active = true;
				_connected = false;
				generation = ++_generation;
			}

			var thread = new Thread(() => Run(serverAddress, applicationName, generation));
			thread.IsBackground = true;
			thread.Name = "PhotonPeer " + serverAddress + " " + applicationName;
			thread.Start();
			return true;
		}

		public void Disconnect()
		{
			lock (_lock)
			{
				if (!_active)
				{
					return;
				}
				_generation++;
				CloseConnection();
				_incoming.Clear();
				_incoming.Enqueue(StatusCode.Disconnect);
			}
		}

		/// <summary>
		/// sendReliable is ignored here, and the request is written at once to the TCP stream. The
		/// Photon library queues it for the next Service call and sends it unreliably when
		/// sendReliable is false.
		/// </summary>
		public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
		{
			NetworkStream stream;
			lock (_lock)
			{
				if (!_connected)
				{
					return false;
				}
				stream = _stream;
			}

			byte[] bytes = new PhotonFrame(PhotonFrame.KindOpRequest, customOpCode, customOpParameters).ToBytes();
			try
			{
				lock (_writeLock)
				{
					stream.Write(bytes, 0, bytes.Length);
				}
			}
			catch (Exception ex)
			{
				// the reading thread sees the broken connection and reports Disconnect
				_listener.DebugReturn(DebugLevel.ERROR, "OpCustom failed: " + ex.Message);
				lock (_lock)
				{
					if (_stream == stream)
					{
						_client.Close();
					}
				}
				return false;
			}
			return true;
		}

		// Delivers everything received so far through the listener, on the caller's thread.
		public void Service()
		{
			// This stub only dispatches incoming items, unlike the Photon library's Service, which
			// also sends queued outgoing commands.
			while (true)
			{
				object item;
				lock (_lock)
				{
					if (_incoming.Count == 0)
					{
						return;
					}
					item = _incoming.Dequeue();
				}

				if (item is StatusCode)
				{
					_listener.OnStatusChanged((StatusCode) item);
				}
				else if (item is string)
				{
					_listener.DebugReturn(DebugLevel.ERROR, (string) item);
				}
				else
				{
					var frame = (PhotonFrame) item;
					if (frame.kind == PhotonFrame.KindOpResponse)
					{
						_listener.OnOperationResponse(new OperationResponse
						{
							OperationCode = frame.code,
							ReturnCode = frame.returnCode,
							Parameters = frame.parameters
						});
					}
					else if (frame.kind == PhotonFrame.KindEvent)
					{
						_listener.OnEvent(new EventData { Code = frame.code, Parameters = frame.parameters });
					}
				}
			}
		}

		private void Run(string serverAddress, string applicationName, int generation)
		{
			TcpClient client = null;
			NetworkStream stream;
			try
			{
				int colon = serverAddress.LastIndexOf(':');
				if (colon <= 0)
				{
					throw new ArgumentException("address is not host:port: " + serverAddress);
				}
				string host = serverAddress.Substring(0, colon);
				int port = int.Parse(serverAddress.Substring(colon + 1));

				client = new TcpClient();
				client.NoDelay = true;
				client.Connect(host, port);
				stream = client.GetStream();
				lock (_lock)
				{
					if (generation != _generation)
					{
						client.Close();
						return;
					}
					_client = client;
					_stream = stream;
				}

				var parameters = new Dictionary<byte, object>();
				parameters[PhotonFrame.AppNameKey] = applicationName;
				lock (_writeLock)
				{
					new PhotonFrame(PhotonFrame.KindConnect, 0, parameters).WriteTo(stream);
				}

				// the server answers a connect frame when it serves the application, else it closes
				PhotonFrame answer = PhotonFrame.ReadFrom(stream);
				if (answer == null || answer.kind != PhotonFrame.KindConnect)
				{
					throw new IOException("the server refused application " + applicationName);
				}

				lock (_lock)
				{
					if (generation != _generation)
					{
						return;
					}
					_connected = true;
					_incoming.Enqueue(StatusCode.Connect);
				}
			}
			catch (Exception ex)
			{
				if (client != null)
				{
					client.Close();
				}
				lock (_lock)
				{
					if (generation == _generation)
					{
						CloseConnection();
						_incoming.Enqueue("Connect to " + serverAddress + " failed: " + ex.Message);
						_incoming.Enqueue(StatusCode.ExceptionOnConnect);
						_incoming.Enqueue(StatusCode.Disconnect);
					}
				}
				return;
			}

			try
			{
				while (true)
				{
					PhotonFrame frame = PhotonFrame.ReadFrom(stream);
					if (frame == null)
					{
						break;
					}
					lock (_lock)
					{
						if (generation != _generation)
						{
							return;
						}
						_incoming.Enqueue(frame);
					}
				}
			}
			catch (Exception)
			{
			}

			lock (_lock)
			{
				if (generation == _generation)
				{
					CloseConnection();
					_incoming.Enqueue(StatusCode.Disconnect);
				}
			}
		}

		// called under _lock
		private void CloseConnection()
		{
			if (_client != null)
			{
				_client.Close();
			}
			_client = null;
			_stream = null;
			_active = false;
			_connected = false;
		}
	}
}
