/*
 * Owns the simulation's units in a dictionary keyed by ids handed out from 1 upward and never
 * reused. Creating or removing a unit raises UnitAdded or UnitRemoved on the simulation's event
 * messenger, and each RoundStarted event lets every stored unit act again. Killed units stay in
 * the dictionary, marked Disposing, until RemoveDeadUnits drops and disposes them. Dispose
 * unsubscribes and disposes every unit, after which the manager cannot be used.
 */
using System.Collections.Generic;
using Framework.Common;
using Framework.Common.Collections;
using Framework.GameCore;
using Framework.GameCore.Data;
using Games.Common.Sim;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Static;
using Games.Heroes.Sim.Events;

namespace Games.Heroes.Sim
{
    public class UnitManager
    {
        private int _nextId = 1;

        public UnitManager(GameSimulation simulation)
        {
            this.simulation = simulation;

            simulation.eventMessenger.AddListener((int) BaseGameEventType.RoundStarted, OnRoundStartedEvent);

            units = new Dictionary<int, Unit>();
        }

        public GameSimulation simulation { get; private set; }

        public Dictionary<int, Unit> units { get; private set; }

        public Unit CreateUnit(string unitTypeId, int playerId, HexPositionData positionData)
        {
            // An unknown type id is logged and yields null rather than throwing, so callers must
            // check the result.
            if (!simulation.staticData.unitTypes.ContainsKey(unitTypeId))
            {
                DebugUtils.LogWarning("Unknown unit type " + unitTypeId);
                return null;
            }

            var unitType = simulation.staticData.unitTypes[unitTypeId];
            var player = simulation.playerManager.items[playerId];

            var unit = new Unit(_nextId++, unitType, positionData, player, simulation);
            units[unit.id] = unit;

            simulation.eventMessenger.Raise(new UnitEvent((int) UnitEvents.UnitAdded, unit.id));
            return unit;
        }

        public Unit GetUnitAt(CellPoint cellPoint)
        {
            foreach (var unit in units.Values)
            {
                // Linear scan comparing only x and z; dead units not yet removed still match, and
                // the first hit wins.
                if (unit.position.x == cellPoint.x && unit.position.z == cellPoint.z)
                {
                    return unit;
                }
            }
            return null;
        }

        public void RemoveDeadUnits()
        {
            var unitsToRemove = new List<Unit>();
            var unitsList = new List<Unit>(units.Values);
            foreach (var unit in unitsList)
            {
                if (unit.state == SimObjectState.Disposing)
                {
                    unitsToRemove.Add(unit);
                }

                if (unit.state == SimObjectState.Disposed)
                {
                    DebugUtils.LogWarning("Unit " + unit.id + " alreay disposed");
                    unitsToRemove.Add(unit);
                }
            }

            // Removal happens after the scan because a Dictionary cannot be changed while it is
            // being enumerated; UnitRemoved is raised once the id is gone from units but before
            // Dispose nulls the unit's type and player.
            foreach (var unit in unitsToRemove)
            {
                units.Remove(unit.id);
                simulation.eventMessenger.Raise(new UnitEvent((int) UnitEvents.UnitRemoved, unit.id));
                unit.Dispose();
            }
        }

        private void OnRoundStartedEvent(IEvent gameEvent)
        {
            // Resets every stored unit, including ones already marked Disposing.
            foreach (var unit in units.Values)
            {
                unit.PrepareForTurn();
            }
        }

        public void Dispose()
        {
            simulation.eventMessenger.RemoveListener((int) BaseGameEventType.RoundStarted, OnRoundStartedEvent);
            foreach (var kvp in units)
            {
                kvp.Value.Dispose();
            }
            units.Clear();
            units = null;
            simulation = null;
        }
    }
}
