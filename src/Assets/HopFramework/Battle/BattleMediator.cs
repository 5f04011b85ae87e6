/*
 * Owns the battles. It generates temporary ids, creates each Battle on a child GameObject, indexes
 * the battles by id in an ItemCollection and tracks the single current battle. Initialization also
 * creates a child BattleServerProxy, which sends incoming game events back here to be raised on
 * the matching battle's simulation. Launchers look up game coordinators by game type in
 * gameCoordinators.
 */
using System;
using System.Collections.Generic;
using Framework.Common.Collections;
using Framework.GameCore.Data;
using UnityEngine;

namespace ClientFramework.Battles
{
	public class BattleMediator : PumpBehaviour
	{
		/// <summary>
		/// Counter for temporary ids; it only grows.
		/// </summary>
		private int _nextId = 1;
		
		private ItemCollection<string, Battle> _battleCollection;
		
		public BattleMediator()
		{
		}

		public BattleServerProxy server {get; private set;}

		public Dictionary<string, GameCoordinatorBase> gameCoordinators {get; private set;}
		
		public Battle currentBattle {get; private set;}
		
		protected override void Awake()
		{
			base.Awake();
			
			Initialize();
		}
		
		protected override Boolean Initialize()
		{
			if (!base.Initialize())
			{
				return false;
			}
			
			gameCoordinators = new Dictionary<string, GameCoordinatorBase>();
			
			_battleCollection = new ItemCollection<string, Battle>(null);

			GameObject battleServerProxyGameObject = new GameObject("Server");
			battleServerProxyGameObject.transform.SetParent (transform);
			
			server = battleServerProxyGameObject.AddComponent<BattleServerProxy> ();
			server.Initialize (this);
			
			return true;
		}
		
		public string GenerateBattleId()
		{
			// For example, with _nextId at 1 and "temp1" already taken, "temp2" is returned and
			// _nextId ends at 3.
			string result = "temp" + _nextId++;
			while (_battleCollection.GetItem(result) != null)
			{
				result = "temp" + _nextId++;
			}
			return result;
		}
		
		public Battle CreateBattle()
		{
			if (currentBattle != null)
			{
				throw new NotImplementedException("Несколько битв одновременно пока не поддерживаются");
			}
			
			string battleId = GenerateBattleId();
			
			GameObject battleGameObject = new GameObject(battleId);
			
			battleGameObject.transform.SetParent(transform, false);

			Battle battle = battleGameObject.AddComponent<Battle>();
			
			battle.Initialize(battleId);

			_battleCollection.AddItem(battle);

			// The mediator listens for id changes so that the collection key follows the battle's
			// new id.
			battle.onBattleIdChanged += OnBattleIdChanged;
			
			currentBattle = battle;

			return battle;
		}

		private void OnBattleIdChanged(string oldId, string newId)
		{
			// By the time this runs, Battle has already set its id to newId, so re-adding files
			// the battle under the new key; the GameObject is renamed to match.
			Battle battle = _battleCollection.GetItem(oldId);
			
			_battleCollection.RemoveItem(oldId, false);
			_battleCollection.AddItem(battle);

			battle.gameObject.name = battle.id;
		}

		public void RemoveBattle(Battle battle)
		{
			if (currentBattle == battle)
			{
				currentBattle = null;
			}

			battle.onBattleIdChanged -= OnBattleIdChanged;
			
			// Removing the battle does not dispose it; the caller still owns its teardown.
			_battleCollection.RemoveItem(battle.id, false);
		}
		
		public void OnGameEvent(GameEventBase gameEvent)
		{
			Battle battle = _battleCollection.GetItem(gameEvent.roomId);

			if (battle == null)
			{
				// An event for a room with no battle is raised as an error rather than dropped.
				throw new InvalidOperationException();
			}

			// The simulation receives its own clone of the event.
			battle.simulation.eventMessenger.Raise(gameEvent.MakeClone());
		}

		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			
			List<string> keysCopy = _battleCollection.GetKeys();
			foreach (string battleId in keysCopy)
			{
				Battle battle = _battleCollection.GetItem(battleId);
				battle.Dispose();
			}
			
			// Battle.Dispose does not take itself out of the collection; only RemoveBattle does,
			// as LocalBattleLauncher.Dispose does on completion. Any battle still listed at this
			// point makes this throw.
			if (_battleCollection.GetKeys().Count > 0)
			{
				throw new Exception("leak");
			}

			_battleCollection.Dispose();
			_battleCollection = null;
			
			currentBattle = null;
			
			server.Dispose();
			server = null;
			
			base.Dispose();
		}
	}
}
