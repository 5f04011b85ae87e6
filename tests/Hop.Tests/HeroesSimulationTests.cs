/*
 * Drives the Heroes battle simulation through its commands and checks its state, actions, event
 * log and player statistics. Each test builds a sim with the Heroes helpers, either fresh in
 * placement or already in round 2. It then sends commands for one player at a time and calls
 * Update, and a refused command is expected to throw from Update. The tests cover placing against
 * a per-round quote, moving, attacking, defending, ending turns and unit death, and the battle
 * ending by lost units, surrender, timeouts and idle rounds.
 */
using System;
using System.Linq;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Games.Common.Data.Events;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Actions;
using Games.Heroes.Core.Data.Commands;
using Games.Heroes.Sim;
using Games.Heroes.Sim.Events;
using Xunit;

namespace Hop.Tests
{
    public class HeroesSimulationTests
    {
        /// <summary>
        /// Reads which unit stands on a map cell; 0 means the cell is empty, as the move test shows
        /// for the cell left behind.
        /// </summary>
        private static int UnitIdAt(HeroesSim sim, int x, int z)
        {
            return ((Cell) sim.map.GetCell(new CellPoint(x, z))).unitId;
        }

        /// <summary>
        /// Queues a unit turn for player 1 with every path cell facing E, and expects the next
        /// Update to throw.
        /// </summary>
        private static void Refused(HeroesSim sim, int unitId, int targetUnitId, params (int x, int z)[] path)
        {
            sim.AddGameCommand(new UnitTurnGameCommand
            {
                roomId = sim.battleId, playerId = 1, unitId = unitId, targetUnitId = targetUnitId,
                path = path.Select(p => new HexPositionData(p.x, p.z, HexDirection.E)).ToList()
            });
            Assert.ThrowsAny<Exception>(() => sim.Update());
        }

        [Fact]
        public void PlacingTakesThePocketUnitOntoTheMapAndTheTurnPassesWhenTheQuoteIsSpent()
        {
            // Pocket ids follow the order of each player's type list, starting at 101 for player 1
            // and 201 for player 2, so 102 here is the giant.
            var sim = Heroes.Start(new[] { "knight", "giant", "knight" }, new[] { "knight" });
            Assert.Equal(GameState.WaitCommands, sim.state);
            Assert.Equal(1, sim.roundNum);
            Assert.Equal(1, sim.log.Last<PlayerTurnStartedGameEvent>().playerId);

            sim.Place(1, 102, 0, 3);

            var left = sim.Player(1);
            Assert.False(left.pocketUnits.ContainsKey(102));
            var unit = Assert.Single(left.units.Values);
            Assert.Equal("giant", unit.unitType.id);
            Assert.Equal(12, unit.health);
            Assert.Equal(new CellPoint(0, 3), unit.position.ToCellPoint());
            Assert.Equal(unit.id, UnitIdAt(sim, 0, 3));
            var placed = Assert.IsType<PlaceUnit_GameActionData>(Assert.Single(sim.LastActions()));
            Assert.Equal(102, placed.pocketUnitId);
            Assert.Equal(unit.id, placed.unitData.id);
            // Each placement spends one from a quote of 2, and the turn stays with player 1 until
            // the quote is spent.
            Assert.Equal(1, left.placeQuote);
            Assert.Equal(1, sim.currentPlayerTurn.id);

            sim.Place(1, 101, 0, 4);

            Assert.Equal(0, left.placeQuote);
            Assert.Single(left.pocketUnits);
            Assert.Equal(2, sim.currentPlayerTurn.id);
            Assert.Equal(2, sim.log.Last<PlayerTurnStartedGameEvent>().playerId);
        }

        [Fact]
        public void ThePlaceQuoteIsRenewedEachRoundAndAThirdPlacementInARoundIsRefused()
        {
            // Player 1 has five knights to place (101 to 105) and player 2 has one (201), so round
            // 1 has finished once player 2 has placed its single unit.
            var sim = Heroes.Start(Enumerable.Repeat("knight", 5).ToArray(), new[] { "knight" });
            sim.Place(1, 101, 0, 0);
            sim.Place(1, 102, 0, 1);
            sim.Place(2, 201, 7, 0);

            Assert.Equal(1, sim.log.Last<RoundFinishedGameEvent>().roundNum);
            Assert.Equal(2, sim.log.Last<RoundStartedGameEvent>().roundNum);
            Assert.Equal(2, sim.roundNum);
            Assert.Equal(1, sim.currentPlayerTurn.id);
            Assert.Equal(2, sim.Player(1).placeQuote);

            sim.Place(1, 103, 0, 2);
            sim.Place(1, 104, 0, 3);
            Assert.Equal(0, sim.Player(1).placeQuote);
            // Unlike in round 1, spending the whole quote in round 2 leaves the turn with player
            // 1.
            Assert.Equal(1, sim.currentPlayerTurn.id);

            sim.AddGameCommand(new PlaceUnitGameCommand
            {
                roomId = sim.battleId, playerId = 1, pocketUnitId = 105, position = new HexPositionData(0, 4, HexDirection.E)
            });
            // A third placement in the same round throws, the pocket unit stays in the pocket, and
            // the map still holds only four of player 1's units.
            Assert.ThrowsAny<Exception>(() => sim.Update());
            Assert.True(sim.Player(1).pocketUnits.ContainsKey(105));
            Assert.Equal(4, sim.Player(1).units.Count);
        }

        [Fact]
        public void AUnitMovesToTheLastCellOfItsPathOnceARound()
        {
            // InSecondRound gives a battle in round 2 with player 1 to act and unit 1 on (0,0).
            var sim = Heroes.InSecondRound();

            // The path starts on the unit's own cell and the unit ends on its last cell, (2,0);
            // with target 0 only a move action is recorded.
            sim.Turn(1, 1, 0, (0, 0), (1, 0), (2, 0));

            var unit = sim.unitManager.units[1];
            Assert.Equal(new CellPoint(2, 0), unit.position.ToCellPoint());
            Assert.True(unit.hasTurned);
            Assert.Equal(1, UnitIdAt(sim, 2, 0));
            Assert.Equal(0, UnitIdAt(sim, 0, 0));
            Assert.Equal(1, sim.log.Last<UnitMovedEvent>().unitId);
            var move = Assert.IsType<UnitMove_GameActionData>(Assert.Single(sim.LastActions()));
            Assert.Equal(3, move.path.Count);
            // Moving one unit does not pass the turn while player 1 still has another unit to act.
            Assert.Equal(1, sim.currentPlayerTurn.id);

            sim.AddGameCommand(new UnitTurnGameCommand
            {
                roomId = sim.battleId, playerId = 1, unitId = 1,
                path = new[] { new HexPositionData(2, 0, HexDirection.E), new HexPositionData(3, 0, HexDirection.E) }.ToList()
            });
            // A second turn for the same unit within the round throws InvalidOperationException,
            // and the unit stays on (2,0).
            Assert.Throws<InvalidOperationException>(() => sim.Update());
            Assert.Equal(new CellPoint(2, 0), unit.position.ToCellPoint());
        }

        [Fact]
        public void AnAttackDealsTheAttackersDamageAndCountsItInTheStatistics()
        {
            var sim = Heroes.InSecondRound();

            // Unit 1 walks six steps from (0,0) to (6,0), next to unit 3 on (7,0), and strikes it.
            sim.Turn(1, 1, 3, (0, 0), (1, 0), (2, 0), (3, 0), (4, 0), (5, 0), (6, 0));

            var target = sim.unitManager.units[3];
            // Unit 3 drops from 10 to 6 health, matching the 4 damage in the attack action.
            Assert.Equal(6, target.health);
            Assert.False(target.isDead);
            var actions = sim.LastActions();
            Assert.Equal(2, actions.Count);
            Assert.IsType<UnitMove_GameActionData>(actions[0]);
            var attack = Assert.IsType<UnitAttack_GameActionData>(actions[1]);
            Assert.Equal(1, attack.unitId);
            Assert.Equal(3, attack.targetUnitId);
            Assert.Equal(4, attack.damage);
            var stats = ((GameResult) sim.battleResult).playerStats;
            // Damage is added to the attacker's damageCaused and to the target owner's
            // damageReceived, keyed by player id.
            Assert.Equal(4, stats[1].damageCaused);
            Assert.Equal(0, stats[1].damageReceived);
            Assert.Equal(4, stats[2].damageReceived);
            Assert.Equal(0, stats[2].damageCaused);
        }

        [Fact]
        public void AUnitTurnIsRefusedUnlessItIsTheOwnUnitOnAStepByStepPathInReachAgainstAnEnemyInRange()
        {
            var sim = Heroes.InSecondRound();

            // Unit 3 on (7,0) belongs to player 2, not to player 1, who sends the command.
            Refused(sim, 3, 0, (7, 0), (6, 0));
            // Unit 2 is player 1's own unit, so it cannot be the target.
            Refused(sim, 1, 2, (0, 0), (0, 1));
            // From (0,0) to (2,0) is two hex steps, not one, so the path is not step by step.
            Refused(sim, 1, 0, (0, 0), (2, 0));
            Refused(sim, 1, 0, (1, 0), (2, 0));
            Refused(sim, 2, 0, (0, 2), (0, 1), (0, 0));
            // Unit 3 on (7,0) is six steps from the path's end at (1,0), too far to strike.
            Refused(sim, 1, 3, (0, 0), (1, 0));
            // This path has seven steps, one more than the six-step path the attack test accepts.
            Refused(sim, 1, 3, (0, 0), (1, 0), (2, 0), (3, 0), (4, 0), (5, 0), (6, 0), (7, 1));

            Assert.Equal(new CellPoint(7, 0), sim.unitManager.units[3].position.ToCellPoint());
            Assert.Equal(new CellPoint(0, 0), sim.unitManager.units[1].position.ToCellPoint());
            Assert.Equal(10, sim.unitManager.units[2].health);
            Assert.Equal(10, sim.unitManager.units[3].health);
            Assert.Equal(4, sim.log.All<PlayerTurnFinishedGameEvent>().Count());
        }

        [Fact]
        public void AUnitDiesAtZeroHealthAndIsNotWaitedForAnyMore()
        {
            // Here unit 1 is a giant, and its one attack brings unit 3 to 0 health and counts 10
            // damage.
            var sim = Heroes.InSecondRound("giant");

            sim.Turn(1, 1, 3, (0, 0), (1, 0), (2, 0), (3, 0), (4, 0), (5, 0), (6, 0));

            var dead = sim.unitManager.units[3];
            Assert.Equal(0, dead.health);
            Assert.True(dead.isDead);
            var die = Assert.IsType<UnitDie_GameActionData>(sim.LastActions().Last());
            Assert.Equal(3, die.unitId);
            // One dead unit does not end the battle while player 2 still has unit 4.
            Assert.Equal(GameState.WaitCommands, sim.state);

            sim.Defend(1, 2);
            Assert.Equal(2, sim.currentPlayerTurn.id);
            sim.Defend(2, 4);

            // Player 2's turn ended after only unit 4 defended, as dead unit 3 is not waited for,
            // so round 3 has begun.
            Assert.Equal(3, sim.roundNum);
            Assert.Equal(1, sim.currentPlayerTurn.id);

            // the dead unit is struck no more, and its cell may be stepped on
            Refused(sim, 1, 3, (6, 0));
            sim.Turn(1, 1, 0, (6, 0), (7, 0));
            Assert.Equal(new CellPoint(7, 0), sim.unitManager.units[1].position.ToCellPoint());
            Assert.Equal(10, ((GameResult) sim.battleResult).playerStats[1].damageCaused);
        }

        [Fact]
        public void APlayerWithNoUnitLeftLosesTheBattle()
        {
            var sim = Heroes.Start(new[] { "giant" }, new[] { "knight" });
            sim.Place(1, 101, 0, 0);
            sim.Place(2, 201, 1, 0);
            Assert.Equal(GameState.WaitCommands, sim.state);

            // The giant on (0,0) strikes the knight on the neighbouring cell (1,0) without moving;
            // its one-cell path is just its own cell.
            sim.Turn(1, 1, 2, (0, 0));

            Assert.Equal(GameState.Finished, sim.state);
            Assert.Equal(1, ((GameResult) sim.battleResult).winnerPlayerId);
            var finished = sim.log.Last<BattleFinishedGameEvent>();
            Assert.Equal(1, ((GameResult) finished.battleResult).winnerPlayerId);
            Assert.Equal(10, ((GameResult) finished.battleResult).playerStats[1].damageCaused);
        }

        [Fact]
        public void DefendingSpendsTheUnitsTurnWhereItStands()
        {
            var sim = Heroes.InSecondRound();

            // Defending marks unit 1 as turned without moving it, and the turn stays with player 1
            // until unit 2 has acted too.
            sim.Defend(1, 1);

            var unit = sim.unitManager.units[1];
            Assert.True(unit.hasTurned);
            Assert.Equal(new CellPoint(0, 0), unit.position.ToCellPoint());
            Assert.Equal(1, Assert.IsType<UnitDefend_GameActionData>(Assert.Single(sim.LastActions())).unitId);
            Assert.Equal(1, sim.currentPlayerTurn.id);

            sim.Defend(1, 2);

            Assert.Equal(2, sim.currentPlayerTurn.id);
        }

        [Fact]
        public void EndingTheTurnPassesItOnAndTheRoundEndsWhenBothPlayersHaveEnded()
        {
            var sim = Heroes.InSecondRound();

            // Ending the turn finishes player 1's round and hands over to player 2 without
            // spending unit 1's turn.
            sim.EndTurn(1);

            Assert.Equal(1, sim.log.Last<PlayerRoundFinishedGameEvent>().playerId);
            Assert.Equal(2, sim.currentPlayerTurn.id);
            Assert.Equal(2, sim.log.Last<PlayerTurnStartedGameEvent>().playerId);
            Assert.False(sim.unitManager.units[1].hasTurned);

            sim.EndTurn(2);

            Assert.Equal(2, sim.log.Last<RoundFinishedGameEvent>().roundNum);
            Assert.Equal(3, sim.roundNum);
            Assert.Equal(1, sim.currentPlayerTurn.id);

            sim.AddGameCommand(new EndTurnGameCommand { roomId = sim.battleId, playerId = 2 });
            // Player 2 ending out of turn throws, and player 1's endTurn flag stays unset.
            Assert.ThrowsAny<Exception>(() => sim.Update());
            Assert.False(sim.Player(1).endTurn);
        }

        [Fact]
        public void OnlyMoreThanTenRoundsInARowWithNoMoveStopTheBattle()
        {
            var sim = Heroes.InSecondRound();

            // Each pass plays two rounds: one where both players just end, then one where unit 1
            // defends, so idle rounds never come two in a row. Eleven passes from round 2 reach
            // round 24.
            for (var i = 0; i < 11; i++)
            {
                sim.EndTurn(1);
                sim.EndTurn(2);
                sim.Defend(1, 1);
                sim.EndTurn(1);
                sim.EndTurn(2);
            }

            Assert.Equal(24, sim.roundNum);
            // Ten idle rounds in a row take the battle to round 34 and are still allowed.
            for (var i = 0; i < 10; i++)
            {
                sim.EndTurn(1);
                sim.EndTurn(2);
            }
            sim.EndTurn(1);
            // Completing the eleventh idle round in a row throws.
            Assert.ThrowsAny<Exception>(() => sim.EndTurn(2));
        }

        [Fact]
        public void SurrenderGivesTheBattleToTheOtherPlayer()
        {
            var sim = Heroes.Start(new[] { "knight" }, new[] { "knight" });

            sim.Send(new SurrenderGameCommand { playerId = 1 });

            Assert.Equal(GameState.Finished, sim.state);
            Assert.Equal(2, ((GameResult) sim.battleResult).winnerPlayerId);
            Assert.Equal(2, ((GameResult) sim.log.Last<BattleFinishedGameEvent>().battleResult).winnerPlayerId);
        }

        [Fact]
        public void ATimedOutTurnPassesTheTurnAndTheThirdOneLosesTheBattle()
        {
            // ExpireTurn makes the current turn run out under the turnTimeLimit of 30, and the
            // first Update brings the battle to player 1's turn.
            var sim = Heroes.Start(new[] { "knight" }, new[] { "knight" }, turnTimeLimit: 30);
            sim.Update();
            Assert.Equal(1, sim.currentPlayerTurn.id);

            // Both players time out in each pass, and after player 2's timeout two Updates are
            // needed before the round and the turn move on.
            for (var round = 1; round <= 2; round++)
            {
                sim.ExpireTurn();
                sim.Update();
                Assert.Equal(1, sim.log.Last<PlayerRoundFinishedGameEvent>().playerId);
                Assert.Equal(2, sim.currentPlayerTurn.id);

                sim.ExpireTurn();
                sim.Update();
                sim.Update();
                Assert.Equal(round + 1, sim.roundNum);
                Assert.Equal(1, sim.currentPlayerTurn.id);
                Assert.Equal(round, sim.Player(1).timeoutSkippedTurns);
            }
            Assert.Equal(GameState.WaitCommands, sim.state);

            sim.ExpireTurn();
            // Player 1's third timed-out turn ends the battle with player 2 as the winner.
            sim.Update();

            Assert.Equal(GameState.Finished, sim.state);
            Assert.Equal(2, ((GameResult) sim.log.Last<BattleFinishedGameEvent>().battleResult).winnerPlayerId);
        }
    }
}
