using ClientFramework.Battles;
using ClientFramework.Lobby;
using Framework.Common;
using Framework.Common.Tasks;

namespace App.InitTasks
{
	 public class BattleServerConnectionTask : TaskBase
	 {
		 private bool _started;
	     
		 public override void Start()
		 {
			 base.Start();

			 var connection = HopApplication.instance.battleMediator.server; 
			 connection.eventMessenger.AddListener(20202, OnConnectionError);
			 connection.eventMessenger.AddListener(20204, OnConnectionAuthenticated);
			 connection.Connect(HopApplication.instance.settings.ServerUrl, HopApplication.instance.settings.BattleServerAppId);
			 _started = true;
		 }
	     
		 private void OnConnectionError(Framework.Common.IEvent @event)
		 {
			 DebugUtils.Log("Battle server connection failed", DebugType.Default);
			 Fail();
		 }
	     
		 private void OnConnectionAuthenticated(Framework.Common.IEvent @event)
		 {
			 DebugUtils.Log("Battle server connected", DebugType.Default);
			 Complete();
		 }
	     
		 public override void Dispose()
		 {
			 if (isDisposed)
				 return;

			 if (_started)
			 {
				 var connection = HopApplication.instance.battleMediator.server;
				 connection.eventMessenger.RemoveListener(20202, OnConnectionError);
				 connection.eventMessenger.RemoveListener(20204, OnConnectionAuthenticated);
			 }

			 base.Dispose();
		 }
	 }
}
