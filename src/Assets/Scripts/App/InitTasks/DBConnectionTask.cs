/*
 * Init task that connects the DB mediator using the server URL and DB app id from settings, and
 * completes or fails according to the boolean the mediator passes back.
 */
using Framework.Common;
using Framework.Common.Tasks;

namespace App.InitTasks
{
	public class DBConnectionTask : TaskBase
	{
		public override void Start()
		{
			base.Start();

			HopApplication.instance.dbMediator.Connect(HopApplication.instance.settings.ServerUrl, HopApplication.instance.settings.DBServerAppId,
				OnConnectionResult);
		}

		private void OnConnectionResult(bool success)
		{
			if (success)
			{
				DebugUtils.Log("DB server connected", DebugType.Default);
				Complete();
			}
			else
			{
				DebugUtils.Log("DB server connection failed", DebugType.Default);
				Fail();
			}
		}
	}
}
