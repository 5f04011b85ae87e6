/*
 * Builds the turn-finished event for the player whose turn it is, with a turn result made from the
 * simulation's current actionDataList. It must be called after the command's actions are collected
 * and before the turn passes on. The new list holds the same action objects, not clones.
 */
using System.Collections.Generic;
using System.Linq;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Framework.GameCore.HexLib;
using Games.Common.Sim;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Actions;

namespace Games.Heroes.Sim
{
    public class GameEventBuilder : TurnBasedGameEventBuilderBase
    {
        public GameEventBuilder(GameSimulation simulation) : base(simulation)
        {
        }

        public override PlayerTurnFinishedGameEvent CreatePlayerTurnFinishedEvent()
        {
            GameSimulation simulation = _simulation as GameSimulation;

            var turnResult = new PlayerTurnResult();
            turnResult.actionList = new List<GameActionData>(simulation.actionDataList.Count);
            foreach (var gameActionData in simulation.actionDataList)
            {
                turnResult.actionList.Add(gameActionData);
            }

            return new PlayerTurnFinishedGameEvent
            {
                playerId = _simulation.currentPlayerTurn.id,
                turnResult = turnResult
            };
        }
    }
}
