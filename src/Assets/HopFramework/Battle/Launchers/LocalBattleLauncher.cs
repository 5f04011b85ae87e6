/*
 * Starts a battle on the client. Launch asks BattleMediator for a new battle, picks the game
 * coordinator by the description's gameType, builds the simulation and visualization with it and
 * starts the battle. Completion reaches this launcher through the battle's callback and, through
 * the base class, disposes it, which removes the battle from the mediator.
 */
using System;
using Framework.GameCore;
using Framework.Photon.Data.Battle;
using UnityEngine;

namespace ClientFramework.Battles.Launchers
{
	public class LocalBattleLauncher : BattleLauncherBase
	{
		private BattleDescriptionBase _battleDescription;
		
		private BattleMediator _battleMediator;

		private Battle _battle;

		public LocalBattleLauncher()
		{
		}

		public void Initialize(BattleDescriptionBase battleDescription, BattleMediator battleMediator, Action<Battle> onBattleStarting, Action<Battle> onBattleComplete)
		{
			_battleDescription = battleDescription;
			_battleMediator = battleMediator;
			
			Initialize(onBattleStarting, onBattleComplete);
		}
		
		public override void Launch()
		{
			_battle = _battleMediator.CreateBattle();
			
			// Plain assignment replaces any callbacks already set on the battle.
			_battle.onBattleStarting = OnBattleStarting;
			_battle.onBattleComplete = OnBattleComplete;
			
			// The gameType must be registered in gameCoordinators, or the dictionary indexer
			// throws KeyNotFoundException.
			GameCoordinatorBase gameCoordinator = _battleMediator.gameCoordinators[_battleDescription.gameType];
			
			IGameSimulation gameSimulation = gameCoordinator.CreateGameSimulation(_battle.id, _battleDescription);
			GameVisualizationBase gameVisualization = gameCoordinator.CreateGameVisualization(gameSimulation, _battleDescription);
			
			_battle.StartBattle(gameSimulation, gameVisualization);
		}

		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			
			if (_battle != null)
			{
				// Cleared first so that disposing the battle below does not call OnBattleComplete
				// and reenter this Dispose.
				_battle.onBattleComplete = null;
				
				_battleMediator.RemoveBattle(_battle);
				
				_battle.Dispose();
				
				_battle = null;
			}
			
			_battleDescription = null;
			_battleMediator = null;
			
			base.Dispose();
		}
	}
}
