/*
 * Represents one battle: its id, a game simulation and the simulation's visualization. StartBattle
 * adopts the simulation's battle id when it differs and reports the change. It then fires
 * onBattleStarting, listens for the visualization's BattleFinished event and starts the
 * simulation, after which Update advances the simulation every frame. BattleFinished leads to
 * Dispose, which fires onBattleComplete at most once and disposes the visualization and the
 * simulation.
 */
using System;
using Framework.Common;
using Framework.GameCore;
using UnityEngine;

namespace ClientFramework.Battles
{
	public class Battle : PumpBehaviour, IHaveID<string>
	{
		public Action<Battle> onBattleStarting;
		public Action<string, string> onBattleIdChanged;
		public Action<Battle> onBattleComplete;

		public Battle()
		{
		}
		
		public string id {get; private set;}
		
		public IGameSimulation simulation {get; private set;}
		
		public GameVisualizationBase visualization {get; private set;}
		
		public void Initialize(string battleId)
		{
			id = battleId;
		}

		public void StartBattle(IGameSimulation simulation, GameVisualizationBase visualization)
		{
			// The simulation's id wins: for example, id "temp1" with simulation id "room42"
			// becomes "room42" and reports ("temp1", "room42"), which lets BattleMediator re-key
			// the battle.
			if (id != simulation.battleId)
			{
				string prevId = id;
				id = simulation.battleId;

				if (onBattleIdChanged != null)
				{
					onBattleIdChanged(prevId, id);
				}
			}
			
			this.simulation = simulation;
			this.visualization = visualization;

			if (onBattleStarting != null)
			{
				onBattleStarting(this);
			}
			
			visualization.eventMessenger.AddListener((int) BaseGameEventType.BattleFinished, OnBattleFinished);
			
			simulation.Start();
		}
		
		private void OnBattleFinished(IEvent e)
		{
			Dispose();
		}

		protected override void Update()
		{
			if (simulation != null)
			{
				simulation.Update();
			}
		}
		
		private void CallCompleteCallback()
		{
			if (onBattleComplete != null)
			{
				onBattleComplete(this);
				// Cleared after the call so that the callback fires at most once.
				onBattleComplete = null;
			}
		}
		
		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			
			// Set early so that a Dispose reentered from the completion callback returns at once.
			isDisposed = true;
			
			CallCompleteCallback();
			
			if (visualization != null)
			{
				visualization.eventMessenger.RemoveListener((int) BaseGameEventType.BattleFinished, OnBattleFinished);
				visualization.Dispose();
				visualization = null;
			}
			
			if (simulation != null)
			{
				simulation.Dispose();
				simulation = null;
			}
			
			// Cleared again before the base call, so isDisposed reads false while base.Dispose
			// runs.
			isDisposed = false;
			
			base.Dispose();
		}
	}
}
