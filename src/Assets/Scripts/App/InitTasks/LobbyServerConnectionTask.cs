/*
 * Init task that connects the lobby mediator using the server URL and lobby app id from settings,
 * then completes or fails on the reported result. HomeScreen's server modes later require this
 * mediator to report isReady.
 */
using ClientFramework.Lobby;
using Framework.Common;
using Framework.Common.Tasks;

namespace App.InitTasks
{
	public class LobbyServerConnectionTask : TaskBase
	{
		public override void Start()
		{
			base.Start();

			HopApplication.instance.lobbyMediator.Connect(HopApplication.instance.settings.ServerUrl, HopApplication.instance.settings.LobbyServerAppId,
				OnConnectionResult);
		}

		private void OnConnectionResult(bool success)
		{
			if (success)
			{
				DebugUtils.Log("Lobby server connected", DebugType.Default);
				Complete();
			}
			else
			{
				DebugUtils.Log("Lobby server connection failed", DebugType.Default);
				Fail();
			}
		}
	}
}
