/*
 * Connection settings: the server mode, the server address as host:port, and three application
 * IDs, plus a static app version.
 */
using Framework.GameCore.Data;

namespace App
{
	public class AppSettings
	{
		public enum ServerMode
		{
			Offline,
			Online
		}

		public static VersionData appVersion = new VersionData(0, 1, 0);

		public ServerMode serverMode = ServerMode.Online;

		public string ServerUrl = "localhost:5055";
		public string DBServerAppId = "HopDB";
		public string LobbyServerAppId = "HopLobby";
		public string BattleServerAppId = "HopBattle";
	}
}
