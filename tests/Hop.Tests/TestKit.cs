/*
 * Test helpers that build and drive the Heroes and Duel simulations directly in process. Each
 * factory fills in a battle description, then initializes and starts a simulation subclass that
 * also exposes its turn clock. Commands are sent by stamping the battle id, queueing the command
 * and calling Update once. An EventLog subscribed to the simulation's messenger records every
 * raised event so tests can read turn results afterwards. ProtoSetup runs the protobuf bindings
 * once per process, and ManualTask journals its start and completes only when the test calls
 * Finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Common;
using Framework.Common.Tasks;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Framework.Photon.Data.Battle;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Commands;
using Games.Heroes.Core.Data.Static;
using DuelCommands = Games.Duel.Core.Data.Commands;
using DuelPlayer = Games.Duel.Sim.Player;
using DuelRules = Games.Duel.Core.Data.BattleRules;
using DuelSimulation = Games.Duel.Sim.GameSimulation;
using HeroesAction = Games.Heroes.Core.Data.Actions.GameActionData;
using HeroesPlayer = Games.Heroes.Sim.Player;
using HeroesSimulation = Games.Heroes.Sim.GameSimulation;

namespace Hop.Tests
{
    /// <summary>Everything a messenger raises, in order.</summary>
    public class EventLog
    {
        public readonly List<IEvent> events = new List<IEvent>();

        public EventLog(EventMessenger messenger)
        {
            // Subscribing in the constructor captures only events raised from now on; both
            // simulations build their log before Initialize, so setup and start events are
            // included.
            messenger.AddAnyEventListener(events.Add);
        }

        public IEnumerable<T> All<T>() where T : IEvent
        {
            return events.OfType<T>();
        }

        public T Last<T>() where T : IEvent
        {
            // LINQ Last throws InvalidOperationException when no event of type T has been
            // recorded.
            return events.OfType<T>().Last();
        }
    }

    /// <summary>The Heroes simulation with the turn clock under the test's hand.</summary>
    public class HeroesSim : HeroesSimulation
    {
        public readonly EventLog log;

        public HeroesSim(StaticGameData data) : base("heroes-battle", data)
        {
            log = new EventLog(eventMessenger);
        }

        public void ExpireTurn()
        {
            // Shifts the turn start back by exactly one full limit, so for turnTimeLimit 30 the
            // turn appears to have begun 30 seconds earlier; with the default limit of 0 nothing
            // changes.
            _turnStartTime = _turnStartTime.AddSeconds(-rules.turnTimeLimit);
        }

        public HeroesPlayer Player(int id)
        {
            // Ids follow the order players are described in, so InSecondRound sends its left units
            // as player 1 and its right units as player 2.
            return (HeroesPlayer) playerManager.items[id];
        }

        public List<HeroesAction> LastActions()
        {
            // Takes the most recent finished turn, so after several turns only the last one's
            // actions are returned; it throws if no turn has finished yet or the result is not a
            // PlayerTurnResult.
            return ((PlayerTurnResult) log.Last<PlayerTurnFinishedGameEvent>().turnResult).actionList;
        }

        public void Send(GameCommandBase command)
        {
            // Stamping the battle id here spares callers from filling roomId on each command.
            command.roomId = battleId;
            AddGameCommand(command);
            // Update runs right after queueing, so by the time Send returns the simulation has had
            // its chance to handle the command.
            Update();
        }

        public void Place(int playerId, int pocketUnitId, int x, int z)
        {
            // Facing is always E; tests control only the cell.
            Send(new PlaceUnitGameCommand
            {
                playerId = playerId, pocketUnitId = pocketUnitId, position = new HexPositionData(x, z, HexDirection.E)
            });
        }

        public void Turn(int playerId, int unitId, int targetUnitId, params (int x, int z)[] path)
        {
            // Each (x, z) tuple becomes one hex step facing E, kept in the given order; calling
            // with no points sends an empty path.
            Send(new UnitTurnGameCommand
            {
                playerId = playerId, unitId = unitId, targetUnitId = targetUnitId,
                path = path.Select(p => new HexPositionData(p.x, p.z, HexDirection.E)).ToList()
            });
        }

        public void Defend(int playerId, int unitId)
        {
            Send(new UnitDefendGameCommand { playerId = playerId, unitId = unitId });
        }

        public void EndTurn(int playerId)
        {
            Send(new EndTurnGameCommand { playerId = playerId });
        }
    }

    public static class Heroes
    {
        public static StaticGameData Data()
        {
            return new StaticGameData
            {
                unitTypes = new Dictionary<string, UnitType>
                {
                    ["knight"] = new UnitType { id = "knight", screenName = "Knight", health = 10, damagePower = 4,
                        attackRange = 1, actionPoints = 7, moveCost = 1, attackCost = 1 },
                    ["giant"] = new UnitType { id = "giant", screenName = "Giant", health = 12, damagePower = 10,
                        attackRange = 1, actionPoints = 7, moveCost = 1, attackCost = 1 },
                }
            };
        }

        /// <summary>A started battle; the left player's pocket units are 101, 102..., the right one's 201, 202...</summary>
        public static HeroesSim Start(string[] left, string[] right, PlayerType leftType = PlayerType.Player,
            PlayerType rightType = PlayerType.Player, int turnTimeLimit = 0)
        {
            // Time limit 0 is the default and is passed through unchanged into the rules.
            var description = new BattleDescription
            {
                gameType = "heroes",
                rules = new BattleRules { turnTimeLimit = turnTimeLimit },
            };
            // Pocket ids come from the offset and the array position, so left ["knight", "giant"]
            // yields 101 knight and 102 giant, and right starts again at 201.
            description.players["left"] = Description("left", leftType, 101, left);
            description.players["right"] = Description("right", rightType, 201, right);

            var sim = new HeroesSim(Data());
            sim.Initialize(description);
            sim.Start();
            return sim;
        }

        private static PlayerDescription Description(string userId, PlayerType type, int firstPocketId, string[] unitTypes)
        {
            return new PlayerDescription
            {
                userId = userId, userName = userId, type = type,
                pocketUnits = unitTypes.Select((t, i) => new PocketUnit(firstPocketId + i, t)).ToList()
            };
        }

        /// <summary>Round 2, the left player to turn: units 1, 2 (left) on (0,0), (0,2); 3, 4 (right) on (7,0), (7,2).</summary>
        public static HeroesSim InSecondRound(string leftFirst = "knight")
        {
            // Only the left player's first unit type varies; the other three are knights.
            var sim = Start(new[] { leftFirst, "knight" }, new[] { "knight", "knight" });
            // Each Place sends and updates separately, so units are placed in the order left 101,
            // left 102, right 201, right 202, which is the order behind unit ids 1 to 4 in the
            // summary.
            sim.Place(1, 101, 0, 0);
            sim.Place(1, 102, 0, 2);
            sim.Place(2, 201, 7, 0);
            sim.Place(2, 202, 7, 2);
            return sim;
        }
    }

    /// <summary>The Duel simulation with the turn clock under the test's hand.</summary>
    public class DuelSim : DuelSimulation
    {
        public DuelSim() : base("duel-battle")
        {
        }

        public void ExpireTurn()
        {
            // Same clock shift as HeroesSim.ExpireTurn, applied to the Duel rules' limit.
            _turnStartTime = _turnStartTime.AddSeconds(-rules.turnTimeLimit);
        }
    }

    public static class Duel
    {
        /// <summary>A started Duel: player 1 on (0,0), player 2 on (1,1).</summary>
        public static (DuelSim sim, EventLog log) Start(PlayerType leftType = PlayerType.Player,
            PlayerType rightType = PlayerType.Player, int turnTimeLimit = 0)
        {
            var description = new BattleDescriptionBase
            {
                gameType = "duel", rules = new DuelRules { turnTimeLimit = turnTimeLimit }
            };
            description.players["left"] = new PlayerDescriptionBase { userId = "left", userName = "left", type = leftType };
            description.players["right"] = new PlayerDescriptionBase { userId = "right", userName = "right", type = rightType };

            var sim = new DuelSim();
            // The log is attached before Initialize, so events from initialization and Start are
            // recorded too.
            var log = new EventLog(sim.eventMessenger);
            sim.Initialize(description);
            // Players exist only after Initialize, and positions are set before Start so the
            // battle begins from these cells.
            Player(sim, 1).position = new CellPoint(0, 0);
            Player(sim, 2).position = new CellPoint(1, 1);
            sim.Start();
            return (sim, log);
        }

        public static DuelPlayer Player(DuelSimulation sim, int id)
        {
            // Cast fails if the item with this id is not a Duel player.
            return (DuelPlayer) sim.playerManager.items[id];
        }

        public static void Send(DuelSimulation sim, GameCommandBase command)
        {
            command.roomId = sim.battleId;
            sim.AddGameCommand(command);
            sim.Update();
        }

        public static void Attack(DuelSimulation sim, int playerId, int x, int z)
        {
            Send(sim, new DuelCommands.AttackGameCommand { playerId = playerId, targetCell = new CellPoint(x, z) });
        }

        public static void Move(DuelSimulation sim, int playerId, int x, int z)
        {
            Send(sim, new DuelCommands.MoveGameCommand { playerId = playerId, position = new CellPoint(x, z) });
        }
    }

    /// <summary>Registers the protobuf subtypes once per process, in HopApplication's order.</summary>
    public static class ProtoSetup
    {
        private static readonly object _lock = new object();
        private static bool _bound;

        public static void BindAll()
        {
            lock (_lock)
            {
                // The flag is set before binding, so if any Bind throws, later calls still return
                // early and the bindings are not retried.
                if (_bound)
                    return;
                _bound = true;
                // Binding order is framework first, then shared app, then each game.
                Framework.Photon.ProtobufBindings.Bind();
                HopShared.App.ProtobufBindings.Bind();
                Games.Heroes.ProtobufBindings.Bind();
                Games.Duel.ProtobufBindings.Bind();
            }
        }
    }

    /// <summary>A task the test completes by hand.</summary>
    public class ManualTask : TaskBase
    {
        public readonly string name;
        private readonly List<string> _journal;

        public ManualTask(string name, List<string> journal)
        {
            this.name = name;
            _journal = journal;
        }

        public override void Start()
        {
            // The journal entry comes before base.Start, so a shared journal shows the order in
            // which tasks were started.
            _journal.Add("start " + name);
            base.Start();
        }

        public void Finish()
        {
            // Exposes Complete so the test, not the task, decides when it finishes.
            Complete();
        }
    }
}
