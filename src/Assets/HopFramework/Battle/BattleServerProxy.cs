/*
 * Server proxy owned by BattleMediator. It passes every incoming server event that is a
 * GameEventBase to the mediator. It wraps room join, room leave and game commands as
 * ServerOperations queued through the base class. Each request tells its optional callback whether
 * the operation succeeded and returned an acceptable response.
 */
using ClientFramework.Server;
using Framework.Common;
using Framework.GameCore.Data;
using Framework.Photon;
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;
using Framework.Photon.Requests;
using Framework.Photon.Responses;
using System;
using UnityEngine;

namespace ClientFramework.Battles
{
	public class BattleServerProxy : ServerProxy
	{
		private BattleMediator _battleMediator;
		
		public BattleServerProxy()
		{
		}

		/// <summary>
		/// The mediator is stored before initializing, because the Initialize override refuses to
		/// proceed without it.
		/// </summary>
		public void Initialize(BattleMediator battleMediator)
		{
			_battleMediator = battleMediator;
			
			Initialize();
		}
		
		protected override Boolean Initialize()
		{
			// Without a mediator, events would have nowhere to go, so initialization stops before
			// any listener is added.
			if (_battleMediator == null)
			{
				return false;
			}
			
			if (!base.Initialize())
			{
				return false;
			}
			
			// Listens to every event type; OnServerEvent does the type filtering.
			eventMessenger.AddAnyEventListener(OnServerEvent);
			
			return true;
		}
		
		private void OnServerEvent(IEvent e)
		{
			GameEventBase gameEvent = e as GameEventBase;
			// Events of any other type are ignored.
			if (gameEvent == null)
			{
				return;
			}
			
			_battleMediator.OnGameEvent(gameEvent);
		}
		
		public void JoinBattle(string battleId, Action<bool, string> callback)
		{
			JoinRoomOpRequest request = new JoinRoomOpRequest();
			
			request.roomId = battleId;
			
			ServerOperation operation = new ServerOperation(request, op => 
			{
				// Failure is reported with the requested battleId, so the caller can match the
				// reply to its request.
				if (!op.success)
				{
					if (callback != null)
					{
						callback.Invoke(false, battleId);
					}
					return;
				}
				
				// A successful operation whose response is not a JoinRoomOpResponse is still
				// reported as a failure.
				JoinRoomOpResponse response = op.response as JoinRoomOpResponse;
				if (response == null)
				{
					if (callback != null)
					{
						callback.Invoke(false, battleId);
					}
					return;
				}
				
				if (callback != null)
				{
					callback.Invoke(true, battleId);
				}
			});
			
			AddServerOperation(operation);
		}
		
		public void LeaveBattle(string battleId, Action<bool, string> callback)
		{
			LeaveRoomOpRequest request = new LeaveRoomOpRequest();
			
			request.roomId = battleId;
			
			ServerOperation operation = new ServerOperation(request, op => 
			{
				if (!op.success)
				{
					if (callback != null)
					{
						callback.Invoke(false, battleId);
					}
					return;
				}
				
				// As in JoinBattle, only a LeaveRoomOpResponse counts as success.
				LeaveRoomOpResponse response = op.response as LeaveRoomOpResponse;
				if (response == null)
				{
					if (callback != null)
					{
						callback.Invoke(false, battleId);
					}
					return;
				}
				
				if (callback != null)
				{
					callback.Invoke(true, battleId);
				}
			});
			
			AddServerOperation(operation);
		}
		
		public void SendGameCommand(GameCommandBase command, Action<bool> callback)
		{
			ServerOperation operation = new ServerOperation(command, op => 
			{
				if (!op.success)
				{
					if (callback != null)
					{
						callback.Invoke(false);
					}
					return;
				}
				
				// Here any non-null response counts as success, whatever its type.
				if (op.response == null)
				{
					if (callback != null)
					{
						callback.Invoke(false);
					}
					return;
				}
				
				if (callback != null)
				{
					callback.Invoke(true);
				}
			});
			
			AddServerOperation(operation);
		}
		
		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			
			// The listener is removed and the mediator reference dropped before the base teardown.
			eventMessenger.RemoveAnyEventListener(OnServerEvent);
			
			_battleMediator = null;
			
			base.Dispose();
		}
	}
}
