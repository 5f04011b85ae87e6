// Stand-in for the game's Photon server applications (DB, Lobby, Battle, PingServer), see README.
using System;
using System.IO;

namespace HopServer
{
	public static class Program
	{
		public const int DefaultPort = 5055;

		public static int Main(string[] args)
		{
			int port = DefaultPort;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port))
				{
					i++;
				}
				else
				{
					Console.Error.WriteLine("usage: HopServer [--port N]");
					return 2;
				}
			}

			// the same protobuf-net subtype registrations the client makes (App.HopApplication.Initialize)
			Framework.Photon.ProtobufBindings.Bind();
			HopShared.App.ProtobufBindings.Bind();
			Games.Heroes.ProtobufBindings.Bind();
			Games.Duel.ProtobufBindings.Bind();

			var users = UserStore.Load(Path.Combine(AppContext.BaseDirectory, "users.json"));
			var server = new Server(users);
			server.AddApp(new DBApp(AppIds.DB, server));
			var lobby = new LobbyApp(AppIds.Lobby, server);
			server.AddApp(lobby);
			server.AddApp(new BattleApp(AppIds.Battle, server, lobby));
			server.AddApp(new PingApp(AppIds.Ping, server));

			try
			{
				server.Start(port);
			}
			catch (System.Net.Sockets.SocketException ex)
			{
				Console.Error.WriteLine("HopServer cannot listen on 127.0.0.1:" + port + ": " + ex.Message);
				return 1;
			}
			Console.WriteLine("HopServer listening on 127.0.0.1:" + port);
			Console.Out.Flush();

			server.AcceptLoop();
			return 0;
		}
	}

	// the application names clients give on connect (the client's App.AppSettings uses the same)
	public static class AppIds
	{
		public const string DB = "HopDB";
		public const string Lobby = "HopLobby";
		public const string Battle = "HopBattle";
		public const string Ping = "PingServer";
	}
}
