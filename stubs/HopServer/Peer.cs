// Stand-in for the game's Photon server applications, see README.
// One client connection to one application, and its session.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using ExitGames.Client.Photon;
using Framework.Common;
using Framework.Photon;

namespace HopServer
{
	public class Peer
	{
		public readonly int id;
		public readonly string appName;
		// set by a login or an accepted auth
		public string userId;
		public bool isClosed;

		private readonly TcpClient _client;
		private readonly object _writeLock = new object();

		public Peer(int id, string appName, TcpClient client)
		{
			this.id = id;
			this.appName = appName;
			_client = client;
		}

		public bool isAuthenticated
		{
			get { return userId != null; }
		}

		public void Send(PhotonFrame frame)
		{
			if (isClosed)
			{
				return;
			}
			byte[] bytes = frame.ToBytes();
			try
			{
				lock (_writeLock)
				{
					_client.GetStream().Write(bytes, 0, bytes.Length);
				}
			}
			catch (Exception ex)
			{
				Server.Log(this + " send failed: " + ex.Message);
				Close();
			}
		}

		public void SendResponse(ProtoOperationResponse response)
		{
			Server.Log(this + " SEND " + response);
			Send(new PhotonFrame(PhotonFrame.KindOpResponse, (byte) ServiceCode.ProtoOperation, ProtoParameters(response)));
		}

		public void SendEvent(ProtoEvent protoEvent)
		{
			Server.Log(this + " EVENT " + protoEvent);
			Send(new PhotonFrame(PhotonFrame.KindEvent, (byte) ServiceCode.ProtoEvent, ProtoParameters(protoEvent)));
		}

		public void Close()
		{
			isClosed = true;
			_client.Close();
		}

		public override string ToString()
		{
			return string.Format("[{0} peer {1}{2}]", appName, id, userId != null ? " " + userId : string.Empty);
		}

		private static Dictionary<byte, object> ProtoParameters(object message)
		{
			var parameters = new Dictionary<byte, object>();
			parameters[(byte) ServiceCode.ProtoData] = ProtobufUtils.SerializeObject(message);
			return parameters;
		}
	}
}
