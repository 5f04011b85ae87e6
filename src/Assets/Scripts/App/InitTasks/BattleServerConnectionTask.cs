/*
 * Init task that connects the battle mediator's server using the URL and battle app id from
 * settings. It completes when the connection is authenticated and fails on a connection error,
 * both reported through the server's event messenger.
 */
using ClientFramework.Battles;
using ClientFramework.Lobby;
using ClientFramework.Server;
using Framework.Common;
using Framework.Common.Tasks;

namespace App.InitTasks
{
	 public class BattleServerConnectionTask : TaskBase
	 {
		 /// <summary>
		 /// Set once Start has subscribed, so Dispose removes only listeners that were actually
		 /// added.
		 /// </summary>
		 private bool _started;
	     
		 public override void Start()
		 {
			 base.Start();

			 var connection = HopApplication.instance.battleMediator.server; 
			 // Subscribing before Connect is called means even an immediate result reaches this
			 // task.
			 connection.eventMessenger.AddListener((int) ConnectionEventType.ConnectionError, OnConnectionError);
			 connection.eventMessenger.AddListener((int) ConnectionEventType.ConnectionAuthenticated, OnConnectionAuthenticated);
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
			 // Completion waits for authentication, not merely for an open connection.
			 Complete();
		 }
	     
		 public override void Dispose()
		 {
			 if (isDisposed)
				 return;

			 if (_started)
			 {
				 var connection = HopApplication.instance.battleMediator.server;
				 connection.eventMessenger.RemoveListener((int) ConnectionEventType.ConnectionError, OnConnectionError);
				 connection.eventMessenger.RemoveListener((int) ConnectionEventType.ConnectionAuthenticated, OnConnectionAuthenticated);
			 }

			 base.Dispose();
		 }
	 }
}
