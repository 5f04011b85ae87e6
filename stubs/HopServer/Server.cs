// Stand-in for the game's Photon server applications, see README.
// One TCP listener on loopback; each connection names its application in the connect frame.
// Every application callback runs under Server.sync, so the applications need no locks of their own.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using Framework.Photon.Data.Users;

namespace HopServer
{
	public class Server
	{
		public readonly object sync = new object();
		public readonly UserStore users;

		private readonly Dictionary<string, AppBase> _apps = new Dictionary<string, AppBase>();
		// session key -> user id, shared by all applications
		private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
		private TcpListener _listener;
		private int _nextPeerId;

		public Server(UserStore users)
		{
			this.users = users;
		}

		public void AddApp(AppBase app)
		{
			_apps[app.name] = app;
		}

		public void Start(int port)
		{
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
		}

		public void AcceptLoop()
		{
			while (true)
			{
				TcpClient client = _listener.AcceptTcpClient();
				client.NoDelay = true;
				var thread = new Thread(() => Serve(client));
				thread.IsBackground = true;
				thread.Start();
			}
		}

		public string CreateSession(string userId)
		{
			string sessionKey = Guid.NewGuid().ToString("N");
			_sessions[sessionKey] = userId;
			return sessionKey;
		}

		// the user id of a valid session, else null
		public string CheckSession(UserAuthData authData)
		{
			var custom = authData as CustomUserAuthData;
			string userId;
			if (custom == null || custom.sessionKey == null || !_sessions.TryGetValue(custom.sessionKey, out userId))
			{
				return null;
			}
			return userId == custom.userId ? userId : null;
		}

		public static void Log(string message)
		{
			Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + message);
		}

		private void Serve(TcpClient client)
		{
			Peer peer = null;
			AppBase app = null;
			try
			{
				var stream = client.GetStream();
				PhotonFrame first = PhotonFrame.ReadFrom(stream);
				object appName = null;
				if (first == null || first.kind != PhotonFrame.KindConnect ||
					!first.parameters.TryGetValue(PhotonFrame.AppNameKey, out appName) ||
					!(appName is string) || !_apps.TryGetValue((string) appName, out app))
				{
					Log("refused a connection for application " + appName);
					client.Close();
					return;
				}

				lock (sync)
				{
					peer = new Peer(++_nextPeerId, app.name, client);
					peer.Send(new PhotonFrame(PhotonFrame.KindConnect, 0, null));
					Log(peer + " connected");
					app.Connect(peer);
				}

				while (true)
				{
					PhotonFrame frame = PhotonFrame.ReadFrom(stream);
					if (frame == null)
					{
						break;
					}
					if (frame.kind != PhotonFrame.KindOpRequest)
					{
						continue;
					}
					lock (sync)
					{
						try
						{
							app.OnOperation(peer, frame);
						}
						catch (Exception ex)
						{
							Log(peer + " operation " + frame.code + " failed: " + ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (peer != null && !peer.isClosed)
				{
					Log(peer + " connection error: " + ex.Message);
				}
			}

			client.Close();
			if (peer != null)
			{
				lock (sync)
				{
					peer.isClosed = true;
					Log(peer + " disconnected");
					app.Disconnect(peer);
				}
			}
		}
	}
}
