/*
 * Adds the duel's turn outcome to turn-finished events. All other events come from the base
 * builder unchanged.
 */
using System.Collections.Generic;
using Framework.GameCore;
using Framework.GameCore.Data.Events;
using Games.Duel.Core.Data;
using Games.Duel.Core.Data.Actions;
using Games.Common.Sim;

namespace Games.Duel.Sim
{
    public class GameEventBuilder : TurnBasedGameEventBuilderBase
	{
        public GameEventBuilder( GameSimulation simulation ) : base( simulation ) { }

        public override PlayerTurnFinishedGameEvent CreatePlayerTurnFinishedEvent()
        {
            var simulation = _simulation as GameSimulation;

            var turnResult = new PlayerTurnResult();
            // Actions are copied into a new list when the event is built, so clearing
            // actionDataList later does not empty the event's list. The action objects themselves
            // are shared.
            turnResult.actionList = new List<GameActionData>(simulation.actionDataList.Count);

            foreach (var obj in simulation.actionDataList)
            {
                turnResult.actionList.Add(obj);
            }
            
            var evt = new PlayerTurnFinishedGameEvent();
			// currentPlayerTurn must still be the finishing player when this runs.
			evt.playerId = _simulation.currentPlayerTurn.id;
            evt.turnResult = turnResult;
            return evt;
		}
    }
}
