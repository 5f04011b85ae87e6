/*
 * Per-player battle state: the hand of pocket units, the units on the board and the placements
 * left this round. The units map is kept up to date from unit added and removed events, filtered
 * to this player's id, and each finished round resets endTurn and the placement quota. CanTurn and
 * IsDefeated read this state to decide whether the player may still act and whether the player has
 * lost.
 */
using Framework.GameCore;
using System.Collections.Generic;
using Games.Common.Sim;
using Games.Heroes.Core;
using Games.Heroes.Core.Data;
using Games.Heroes.Sim.Events;

namespace Games.Heroes.Sim
{
    public class Player : PlayerBase
    {
        public int placeQuote;
        public Dictionary<int, PocketUnit> pocketUnits;
        public Dictionary<int, Unit> units;

        public Player(int id, GameSimulation simulation) : base(id)
        {
            _simulation = simulation;

            pocketUnits = new Dictionary<int, PocketUnit>();
            units = new Dictionary<int, Unit>();
            endTurn = false;
            // Starts at placeQuotePerRound, which is 2, and returns to it at the end of every
            // round.
            placeQuote = MagicNumbers.placeQuotePerRound;

            _simulation.eventMessenger.AddListener((int) UnitEvents.UnitAdded, OnUnitAddedEvent);
            _simulation.eventMessenger.AddListener((int) UnitEvents.UnitRemoved, OnUnitRemovedEvent);
            _simulation.eventMessenger.AddListener((int) BaseGameEventType.RoundFinished, OnRoundFinishedEvent);
        }

        private void OnUnitAddedEvent(Framework.Common.IEvent @event)
        {
            UnitEvent unitAddedEvent = (UnitEvent) @event;
            // Every player receives every unit event, so the owner check keeps other players'
            // units out of this map.
            Unit unit = _simulation.unitManager.units[unitAddedEvent.unitId];

            if (unit.playerId == id)
            {
                RegisterUnit(unit);
            }
        }

        private void OnUnitRemovedEvent(Framework.Common.IEvent @event)
        {
            UnitEvent unitRemovedEvent = (UnitEvent) @event;
            Unit unit = _simulation.unitManager.units[unitRemovedEvent.unitId];

            if (unit.playerId == id)
            {
                UnregisterUnit(unit);
            }
        }

        private void OnRoundFinishedEvent(Framework.Common.IEvent gameEvent)
        {
            // timeoutSkippedTurns is left alone here, so timeouts carry across rounds.
            endTurn = false;
            placeQuote = MagicNumbers.placeQuotePerRound;
        }

        //=====================================================================
        
        private void RegisterUnit(Unit unit)
        {
            // Uses indexer assignment, so a repeated added event for the same unit replaces the
            // entry instead of throwing.
            units[unit.id] = unit;
        }

        private void UnregisterUnit(Unit unit)
        {
            units.Remove(unit.id);
        }

        //=====================================================================


        public override bool CanTurn()
        {
            if (endTurn)
            {
                return false;
            }

            // Example: with placeQuote 1 and one pocket unit left, the player can still act even
            // if every unit on the board has turned. With placeQuote 0, only living units that
            // have not turned count.
            if (placeQuote > 0 && pocketUnits.Count > 0)
            {
                return true;
            }
            
            foreach (var pair in units)
            {
                if (!pair.Value.isDead && !pair.Value.hasTurned)
                {
                    return true;
                }
            }

            return false;
        }

        public override bool IsDefeated()
        {
            // A player with any pocket unit in hand is not defeated. With an empty hand, defeat
            // means having no living unit, which includes having no units at all.
            if (pocketUnits.Count > 0)
            {
                return false;
            }
            
            foreach (var pair in units)
            {
                if (!pair.Value.isDead)
                {
                    return false;
                }
            }

            return true;
        }

        //=====================================================================
        //--- IDisposable ---

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            
            _simulation.eventMessenger.RemoveListener((int) UnitEvents.UnitAdded, OnUnitAddedEvent);
            _simulation.eventMessenger.RemoveListener((int) UnitEvents.UnitRemoved, OnUnitRemovedEvent);
            _simulation.eventMessenger.RemoveListener((int) BaseGameEventType.RoundFinished, OnRoundFinishedEvent);

            _simulation = null;
            
            pocketUnits.Clear();
            units.Clear();
            
            base.Dispose();
        }

        //=====================================================================

        private GameSimulation _simulation;
        
        /// <summary>
        /// Counts timeouts since the last place, move or defend command. GameSimulation ends the
        /// battle when this reaches maxTimeoutSkipTurns.
        /// </summary>
        public int timeoutSkippedTurns;
    }
}
