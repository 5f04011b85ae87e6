/*
 * Builds the lifecycle events a turn-based simulation raises, filling each one from the
 * simulation's state at the moment of the call. The player events read currentPlayerTurn, so they
 * must be created while that field points at the acting player. Subclasses override single methods
 * to add game-specific payload.
 */
using System;
using Framework.GameCore;
using Framework.GameCore.Data.Events;
using Games.Common.Data.Events;
using Framework.Common;

namespace Games.Common.Sim
{
    public class TurnBasedGameEventBuilderBase
	{
        protected TurnBasedGameSimulationBase _simulation;

        public TurnBasedGameEventBuilderBase( TurnBasedGameSimulationBase simulation )
		{
            _simulation = simulation;
		}

        public virtual BattleStartedGameEvent CreateBattleStartedEvent()
		{
			var evt = new BattleStartedGameEvent();
			evt.gameData = _simulation.GetGameData();
			return evt;
		}

		public virtual BattleFinishedGameEvent CreateBattleFinishedEvent()
		{
			var evt = new BattleFinishedGameEvent();
            // The event holds the object returned by MakeClone, not the simulation's own result
            // object.
            evt.battleResult = _simulation.battleResult.MakeClone();
			return evt;
		}

        public virtual RoundStartedGameEvent	CreateRoundStartedEvent()
		{
			var evt = new RoundStartedGameEvent();
			evt.roundNum = _simulation.roundNum;
			// Stamped with local-time ticks (100-nanosecond units) at the moment the event is
			// built.
			evt.timeStamp = DateTime.Now.Ticks;
			return evt;
		}

		public virtual RoundFinishedGameEvent	CreateRoundFinishedEvent()
		{
			var evt = new RoundFinishedGameEvent();
			evt.roundNum = _simulation.roundNum;
			return evt;
		}

		public virtual PlayerTurnStartedGameEvent	CreatePlayerTurnStartedEvent()
		{
			var evt = new PlayerTurnStartedGameEvent();
			// Requires currentPlayerTurn to be non-null when called.
			evt.playerId = _simulation.currentPlayerTurn.id;
			return evt;
		}

        public virtual PlayerTurnFinishedGameEvent CreatePlayerTurnFinishedEvent()
		{
			var evt = new PlayerTurnFinishedGameEvent();
			evt.playerId = _simulation.currentPlayerTurn.id;
			return evt;
		}

		public virtual PlayerRoundFinishedGameEvent CreatePlayerRoundFinishedEvent()
		{
			var evt = new PlayerRoundFinishedGameEvent();
			evt.playerId = _simulation.currentPlayerTurn.id;
			return evt;
		}
	}
}
