/*
 * Runs AI-controlled battles of two games and reads the outcome from the game event log. A Heroes
 * battle with two AI players is played until it finishes. In a Duel, an AI player 1 must attack,
 * then move, then hand the turn to a human player 2.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Games.Duel.Core;
using Xunit;
using DuelActions = Games.Duel.Core.Data.Actions;
using DuelTurnResult = Games.Duel.Core.Data.PlayerTurnResult;
using HeroesActions = Games.Heroes.Core.Data.Actions;
using HeroesResult = Games.Heroes.Core.Data.GameResult;
using HeroesTurnResult = Games.Heroes.Core.Data.PlayerTurnResult;

namespace Hop.Tests
{
    public class AIPlayerControllerTests
    {
        [Fact]
        public void TwoHeroesAIsPlayABattleToItsEndWithCommandsTheSimulationAccepts()
        {
            var knights = new[] { "knight", "knight" };
            var sim = Heroes.Start(knights, knights, PlayerType.AI, PlayerType.AI);

            // At most 20000 updates, so a battle that never ends fails the first assert instead of
            // hanging the test run.
            for (var i = 0; i < 20000 && sim.state != GameState.Finished; i++)
                sim.Update();

            Assert.Equal(GameState.Finished, sim.state);
            Assert.Contains(((HeroesResult) sim.battleResult).winnerPlayerId, new[] { 1, 2 });
            var turns = sim.log.All<PlayerTurnFinishedGameEvent>().ToList();
            // Pairs every unit placement with the placing player and the x of the placed unit's
            // position.
            var placements = turns.SelectMany(t => ((HeroesTurnResult) t.turnResult).actionList
                .OfType<HeroesActions.PlaceUnit_GameActionData>().Select(a => (t.playerId, a.unitData.position.x))).ToList();
            // Two knights per side give 4 placements: player 1 places its units at x 0 and player
            // 2 at x 7.
            Assert.Equal(4, placements.Count);
            Assert.All(placements, p => Assert.Equal(p.playerId == 1 ? 0 : 7, p.x));
            // At least one turn's actions include a unit's death.
            Assert.Contains(turns, t => ((HeroesTurnResult) t.turnResult).actionList.OfType<HeroesActions.UnitDie_GameActionData>().Any());
        }

        [Fact]
        public void TheDuelAIAttacksThenMovesAndPassesTheTurnToTheHuman()
        {
            var (sim, log) = Duel.Start(PlayerType.AI, PlayerType.Player);
            var clock = Stopwatch.StartNew();

            // Runs in real time, one update every 50 ms, until player 2's turn has started or 15 s
            // have passed. The next assert requires more than 4 s, so player 2's turn must not
            // start sooner.
            while (!log.All<PlayerTurnStartedGameEvent>().Any(e => e.playerId == 2) && clock.Elapsed.TotalSeconds < 15)
            {
                sim.Update();
                Thread.Sleep(50);
            }

            Assert.True(clock.Elapsed.TotalSeconds > 4);
            var aiTurns = log.All<PlayerTurnFinishedGameEvent>()
                .Select(e => ((DuelTurnResult) e.turnResult).actionList.First()).ToList();
            // Player 1's attack and its move each finish a turn, so exactly two finished turns are
            // expected, checked in order by their first actions.
            Assert.Equal(2, aiTurns.Count);
            Assert.IsType<DuelActions.UnitAttack_GameActionData>(aiTurns[0]);
            var move = Assert.IsType<DuelActions.UnitMove_GameActionData>(aiTurns[1]);
            var to = MagicNumbers.PointToCellId(move.position);
            // The move ends on cell 0 or on one of the cells that cellNeighbours lists for cell 0.
            Assert.True(to == 0 || MagicNumbers.cellNeighbours[0].Contains(to));
            Assert.Equal(2, sim.currentPlayerTurn.id);
            Assert.Equal(GameState.WaitCommands, sim.state);
        }
    }
}
