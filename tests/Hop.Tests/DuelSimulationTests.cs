/*
 * Checks the Duel rules through the simulation's commands, Update and event log. On each turn the
 * current player first attacks a cell, then stays or moves to a neighbouring cell, and the move
 * passes the turn. A command out of this order, or to a refused cell, makes Update throw and
 * leaves the state as it was. Other tests end the battle by three hits, by a player's third
 * timed-out turn, and by surrender.
 */
using System;
using System.Linq;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Games.Common.Data.Events;
using Games.Duel.Core.Data;
using Games.Duel.Core.Data.Actions;
using Games.Duel.Core.Data.Commands;
using Xunit;

namespace Hop.Tests
{
    public class DuelSimulationTests
    {
        /// <summary>
        /// The actions of the latest finished turn. An attack and a move each finish a turn of
        /// their own, so this holds one action, plus a death action when an attack kills.
        /// </summary>
        private static GameActionData[] LastActions(EventLog log)
        {
            return ((PlayerTurnResult) log.Last<PlayerTurnFinishedGameEvent>().turnResult).actionList.ToArray();
        }

        [Fact]
        public void AMoveBeforeTheAttackIsRefused()
        {
            var (sim, log) = Duel.Start();
            // Player 1 takes the first turn, standing on (0, 0).
            Assert.Equal(1, log.Last<PlayerTurnStartedGameEvent>().playerId);

            sim.AddGameCommand(new MoveGameCommand { roomId = sim.battleId, playerId = 1, position = new CellPoint(1, 0) });

            // A move before the attack throws from Update; the player stays on (0, 0) and no turn
            // is recorded as finished.
            Assert.ThrowsAny<Exception>(() => sim.Update());
            Assert.Equal(new CellPoint(0, 0), Duel.Player(sim, 1).position);
            Assert.Empty(log.All<PlayerTurnFinishedGameEvent>());
        }

        /// <summary>
        /// Player 2 stands on (1, 1) with 3 health. Attacking (1, 1) hits and leaves 2; attacking
        /// (2, 1) misses and leaves 3. Either way the attack is the single action of its turn, and
        /// player 1 keeps the turn for the move.
        /// </summary>
        [Theory]
        [InlineData(1, 1, true, 2)]
        [InlineData(2, 1, false, 3)]
        public void AnAttackHitsOnlyTheCellTheEnemyStandsOn(int x, int z, bool hit, int enemyHealth)
        {
            var (sim, log) = Duel.Start();

            Duel.Attack(sim, 1, x, z);

            Assert.Equal(enemyHealth, Duel.Player(sim, 2).health);
            var attack = Assert.IsType<UnitAttack_GameActionData>(Assert.Single(LastActions(log)));
            // damage is a hit-or-miss flag compared with the expected bool, not an amount.
            Assert.Equal(hit, attack.damage);
            Assert.Equal(new CellPoint(x, z), attack.targetCell);
            Assert.Equal(new CellPoint(0, 0), attack.fromCell);
            Assert.True(Duel.Player(sim, 1).hasAttacked);
            Assert.Equal(1, sim.currentPlayerTurn.id);
            Assert.Equal(GameState.WaitCommands, sim.state);
        }

        /// <summary>
        /// After an attack on (2, 2), which misses, staying on (0, 0) or moving to (0, 1) is
        /// accepted. Moving to (1, 1), where player 2 stands, or to (-1, 0), with a negative x, is
        /// refused.
        /// </summary>
        [Theory]
        [InlineData(0, 0, true)]
        [InlineData(0, 1, true)]
        [InlineData(1, 1, false)]
        [InlineData(-1, 0, false)]
        public void AfterTheAttackThePlayerMovesToANeighbourOrStays(int x, int z, bool accepted)
        {
            var (sim, log) = Duel.Start();
            Duel.Attack(sim, 1, 2, 2);

            sim.AddGameCommand(new MoveGameCommand { roomId = sim.battleId, playerId = 1, position = new CellPoint(x, z) });

            if (accepted)
            {
                sim.Update();
                Assert.Equal(new CellPoint(x, z), Duel.Player(sim, 1).position);
                var move = Assert.IsType<UnitMove_GameActionData>(Assert.Single(LastActions(log)));
                Assert.Equal(new CellPoint(x, z), move.position);
                // An accepted move ends player 1's turn and starts player 2's.
                Assert.Equal(2, sim.currentPlayerTurn.id);
                Assert.Equal(2, log.Last<PlayerTurnStartedGameEvent>().playerId);
            }
            else
            {
                Assert.ThrowsAny<Exception>(() => sim.Update());
                Assert.Equal(new CellPoint(0, 0), Duel.Player(sim, 1).position);
                Assert.False(Duel.Player(sim, 1).hasMoved);
            }
        }

        [Fact]
        public void ThreeHitsTakeTheLastHeartAndEndTheBattle()
        {
            var (sim, log) = Duel.Start();

            // Each round, player 1 hits player 2 on (1, 1) and stays, then player 2 attacks (2,
            // 2), missing player 1 on (0, 0), and stays on (1, 1). Player 2's move closes the
            // round, so roundNum goes from 1 to 2, then to 3, while player 2's health drops from 3
            // to 2 to 1.
            for (var round = 1; round <= 2; round++)
            {
                Duel.Attack(sim, 1, 1, 1);
                Duel.Move(sim, 1, 0, 0);
                Duel.Attack(sim, 2, 2, 2);
                Duel.Move(sim, 2, 1, 1);
                Assert.Equal(round + 1, sim.roundNum);
                Assert.Equal(1, sim.currentPlayerTurn.id);
            }
            Assert.Equal(1, Duel.Player(sim, 2).health);
            Assert.Equal(3, Duel.Player(sim, 1).health);
            Assert.Equal(GameState.WaitCommands, sim.state);

            // The third hit brings player 2 to 0. Its turn ends with player 2's death action, and
            // the battle finishes with player 1 as winner, both in the simulation and in the
            // BattleFinished event.
            Duel.Attack(sim, 1, 1, 1);

            Assert.Equal(0, Duel.Player(sim, 2).health);
            var die = Assert.IsType<UnitDie_GameActionData>(LastActions(log).Last());
            Assert.Equal(2, die.playerId);
            Assert.Equal(GameState.Finished, sim.state);
            Assert.Equal(1, ((GameResult) sim.battleResult).winnerPlayerId);
            Assert.Equal(1, ((GameResult) log.Last<BattleFinishedGameEvent>().battleResult).winnerPlayerId);
        }

        [Fact]
        public void ATimedOutTurnPassesTheTurnAndTheThirdOneLosesTheBattle()
        {
            var (sim, log) = Duel.Start(turnTimeLimit: 20);
            sim.Update();
            Assert.Equal(1, sim.currentPlayerTurn.id);

            // In each round, one Update after player 1's expired turn finishes player 1's round
            // and hands the turn to player 2. After player 2's expired turn, two Updates raise
            // roundNum and give the turn back to player 1.
            for (var round = 1; round <= 2; round++)
            {
                sim.ExpireTurn();
                sim.Update();
                Assert.Equal(1, log.Last<PlayerRoundFinishedGameEvent>().playerId);
                Assert.Equal(2, sim.currentPlayerTurn.id);

                sim.ExpireTurn();
                sim.Update();
                sim.Update();
                Assert.Equal(round + 1, sim.roundNum);
                Assert.Equal(1, sim.currentPlayerTurn.id);
            }

            // Player 1's third expired turn ends the battle with player 2 as winner, although
            // player 2 has also let two turns expire.
            sim.ExpireTurn();
            sim.Update();

            Assert.Equal(GameState.Finished, sim.state);
            Assert.Equal(2, ((GameResult) log.Last<BattleFinishedGameEvent>().battleResult).winnerPlayerId);
        }

        [Fact]
        public void SurrenderGivesTheBattleToTheOtherPlayer()
        {
            var (sim, log) = Duel.Start();
            Duel.Attack(sim, 1, 2, 2);
            Duel.Move(sim, 1, 0, 0);

            // Player 1 has attacked and moved, so player 2 surrenders on its own turn and player 1
            // wins.
            Duel.Send(sim, new SurrenderGameCommand { playerId = 2 });

            Assert.Equal(GameState.Finished, sim.state);
            Assert.Equal(1, ((GameResult) log.Last<BattleFinishedGameEvent>().battleResult).winnerPlayerId);
        }
    }
}
