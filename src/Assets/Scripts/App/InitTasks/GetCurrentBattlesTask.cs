/*
 * Init task that asks the lobby mediator for the user's current battles and completes or fails on
 * the reported result. A callback that arrives after disposal is ignored.
 */
using ClientFramework.Lobby;
using Framework.Common;
using Framework.Common.Tasks;

namespace App.InitTasks
{
	public class GetCurrentBattlesTask : TaskBase
	{
		public override void Start()
		{
			base.Start();

			HopApplication.instance.lobbyMediator.GetCurrentBattles(OnGetCurrentBattles);
		}

		private void OnGetCurrentBattles(bool success)
        {
            if (isDisposed)
                return;

            if (!success)
            {
                Fail();
                return;
            }

            Complete();
        }
	}
}
