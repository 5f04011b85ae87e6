/*
 * Duel participant holding a board position, health and per-turn flags. It listens for
 * RoundFinished to reset those flags, and CanTurn and IsDefeated read them for the simulation.
 */
using Framework.Common;
using Framework.GameCore;
using Framework.GameCore.Data;
using Games.Common.Sim;

namespace Games.Duel.Sim
{
	public class Player : PlayerBase
	{
		public CellPoint position;
		public int health;
		public int timeoutSkippedTurns;
		public bool hasAttacked;
		public bool hasMoved;

		private GameSimulation _simulation;

		public Player(int id, GameSimulation simulation) : base(id)
		{
			_simulation = simulation;
			_simulation.eventMessenger.AddListener((int) BaseGameEventType.RoundFinished, OnRoundFinishedEvent);
		}

		private void OnRoundFinishedEvent(IEvent gameEvent)
		{
			// A new round starts, so the player may act again.
			endTurn = false;
			hasAttacked = false;
			hasMoved = false;
		}

		public override bool CanTurn()
		{
			if (endTurn)
			{
				return false;
			}

			// The turn is over once both a move and an attack have been made, or once endTurn was
			// set by a timeout or a surrender.
			if (hasMoved && hasAttacked)
			{
				return false;
			}

			return true;
		}

		public override bool IsDefeated()
		{
			if (health <= 0)
			{
				return true;
			}

			return false;
		}

		public override void Dispose()
		{
			if (isDisposed)
				return;

			// Removes the listener so the simulation's messenger no longer calls into a disposed
			// player.
			_simulation.eventMessenger.RemoveListener((int) BaseGameEventType.RoundFinished, OnRoundFinishedEvent);
			_simulation = null;

			base.Dispose();
		}
	}
}
