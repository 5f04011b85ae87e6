/*
 * Models one combat unit in the heroes simulation: its type, owner, hex position, health and
 * per-round turn flag. Health and damage power are copied from the unit type at construction.
 * Damage that brings health to zero moves the unit to Disposing. The owning manager later removes
 * it and calls Dispose, which releases its type and player. Moves are announced through the
 * simulation's event messenger.
 */
using System;
using Framework.GameCore;
using Framework.GameCore.Data;
using Games.Common.Sim;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Static;
using Games.Heroes.Sim.Events;

namespace Games.Heroes.Sim
{
    public class Unit
    {
        private readonly GameSimulation _simulation;

        public Unit(int id, UnitType unitType, HexPositionData position, PlayerBase player, GameSimulation simulation)
        {
            _simulation = simulation;
            this.id = id;
            this.unitType = unitType;
            this.player = player;
            this.position = position;

            this.health = unitType.health;
            this.damagePower = unitType.damagePower;
            // Starts true so a freshly created unit cannot Move or Defend until the next
            // RoundStarted resets it through PrepareForTurn.
            this.hasTurned = true;

            state = SimObjectState.Initialized;
        }

        public int id { get; protected set; }

        public UnitType unitType { get; protected set; }

        public PlayerBase player { get; protected set; }

        public HexPositionData position { get; protected set; }

        public float health { get; protected set; }

        public float damagePower { get; protected set; }

        public bool hasTurned { get; protected set; }

        public int playerId { get { return player.id; } }

        /// <summary>
        /// Disposing already counts as dead, so a killed unit ignores further damage while it still
        /// sits in the manager's dictionary.
        /// </summary>
        public bool isDead { get { return state == SimObjectState.Disposing || state == SimObjectState.Disposed; } }

        public SimObjectState state { get; protected set; }

        public void PrepareForTurn()
        {
            hasTurned = false;
        }

        public void Move(HexPositionData newPosition)
        {
            // Each unit may act once per round; a second Move or Defend before PrepareForTurn
            // throws.
            if (hasTurned)
            {
                throw new InvalidOperationException();
            }

            position = newPosition;
            hasTurned = true;
            _simulation.eventMessenger.Raise(new UnitMovedEvent(id, position.MakeClone()));
        }

        public void Defend()
        {
            if (hasTurned)
            {
                throw new InvalidOperationException();
            }
            hasTurned = true;
        }

        public void Die()
        {
            if (isDead)
            {
                return;
            }
            state = SimObjectState.Disposing;
        }

        public void Damage(float damage)
        {
            if (isDead)
            {
                return;
            }

            // Example: health 10 and damage 12 gives -2, which is clamped to 0 before Die marks
            // the unit Disposing.
            health -= damage;
            if (health <= 0)
            {
                health = 0;
                Die();
            }
        }

        public void Dispose()
        {
            if (state == SimObjectState.Disposed)
            {
                return;
            }

            // After this, playerId and CreateData dereference null and throw, so callers must stop
            // using the unit.
            unitType = null;
            player = null;
            state = SimObjectState.Disposed;
        }

        public UnitData CreateData()
        {
            return new UnitData
            {
                id = id,
                typeId = unitType.id,
                playerId = player.id,
                position = position.MakeClone(),
                health = health,
                damagePower = damagePower,
                hasTurned = hasTurned
            };
        }
    }
}
