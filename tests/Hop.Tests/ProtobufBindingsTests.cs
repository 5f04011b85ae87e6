/*
 * Checks that after ProtoSetup.BindAll, a concrete command, event or response serialized with
 * ProtobufUtils and read back as its declared base type comes back as the same derived type with
 * its fields. RoundTrip is the shared path for every check. Further tests clone round-tripped
 * messages whose lists or dictionaries are empty, and check that two requests carry different op
 * codes.
 */
using System.Collections.Generic;
using System.Linq;
using Framework.Common;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Framework.Photon;
using Framework.Photon.Requests;
using Framework.Photon.Responses.DB;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Actions;
using Games.Heroes.Core.Data.Commands;
using HopShared.App.Data;
using Xunit;
using DuelCommands = Games.Duel.Core.Data.Commands;

namespace Hop.Tests
{
    /// <summary>What goes over the wire is read back as the base type the other side expects.</summary>
    public class ProtobufBindingsTests
    {
        public ProtobufBindingsTests()
        {
            // The bindings are registered before every test, since xUnit runs this constructor for
            // each one before any RoundTrip.
            ProtoSetup.BindAll();
        }

        private static T RoundTrip<T>(object message)
        {
            // Reading the bytes as T rather than as the object's own type is the point of the
            // test: the result must still be the derived type.
            return ProtobufUtils.DeserializeObject<T>(ProtobufUtils.SerializeObject(message));
        }

        [Fact]
        public void AGameCommandComesBackWholeAsAnOperationRequest()
        {
            var command = new DuelCommands.AttackGameCommand
            {
                roomId = "room-7", requestId = 12, playerId = 2, targetCell = new CellPoint(2, 1)
            };

            // IsType demands the exact derived type, not merely one assignable to the base.
            var back = Assert.IsType<DuelCommands.AttackGameCommand>(RoundTrip<ProtoOperationRequest>(command));

            Assert.Equal(command.opCode, back.opCode);
            Assert.Equal("room-7", back.roomId);
            Assert.Equal(12, back.requestId);
            Assert.Equal(2, back.playerId);
            Assert.Equal(new CellPoint(2, 1), back.targetCell);
            Assert.Equal(command.type, back.type);
        }

        [Fact]
        public void AGameEventComesBackWholeWithTheGameDataItCarries()
        {
            var sim = Heroes.Start(new[] { "knight", "giant" }, new[] { "knight" }, turnTimeLimit: 45);
            // Player 1 places pocket unit 101 at (0,5). The checks below expect it on the map as
            // unit 1 facing E with health 10, the giant still in his pocket, and player 2's pocket
            // unit as 201.
            sim.Place(1, 101, 0, 5);
            var gameEvent = new BattleStartedGameEvent { roomId = sim.battleId, gameData = sim.GetGameData() };

            var back = Assert.IsType<BattleStartedGameEvent>(RoundTrip<ProtoEvent>(gameEvent));

            Assert.Equal(gameEvent.eventType, back.eventType);
            Assert.Equal(sim.battleId, back.roomId);
            // The timestamp is compared with the original, so it must survive the trip unchanged.
            Assert.Equal(gameEvent.timestamp, back.timestamp);
            var data = Assert.IsType<GameData>(back.gameData);
            Assert.Equal(sim.battleId, data.id);
            Assert.Equal(GameState.WaitCommands, data.state);
            Assert.Equal(1, data.roundNum);
            Assert.Equal(1, data.currentPlayerTurn);
            Assert.Equal(45, data.rules.turnTimeLimit);
            // The keys are sorted so that dictionary order does not affect the comparison.
            Assert.Equal(new[] { 1, 2 }, data.playerList.Keys.OrderBy(k => k));
            Assert.Equal("left", data.playerList[1].userName);
            Assert.Equal(1, data.playerList[1].placeQuote);
            Assert.Equal(new[] { 1 }, data.playerList[1].unitIdList);
            Assert.Equal("giant", Assert.Single(data.playerList[1].pocketUnits).unitTypeId);
            Assert.Equal(201, Assert.Single(data.playerList[2].pocketUnits).id);
            var unit = Assert.Single(data.units.Values);
            Assert.Equal("knight", unit.typeId);
            Assert.Equal(1, unit.playerId);
            Assert.Equal(10, unit.health);
            Assert.Equal(new HexPositionData(0, 5, HexDirection.E), unit.position);
        }

        [Fact]
        public void HeroesMessagesReadBackWithEmptyListsCloneWholeToo()
        {
            // Both messages carry empty lists, and cloning the round-tripped copies below must
            // still succeed.
            var turn = RoundTrip<ProtoOperationRequest>(new UnitTurnGameCommand { roomId = "r", unitId = 3, path = new List<HexPositionData>() });
            var result = RoundTrip<PlayerTurnResultBase>(new PlayerTurnResult { actionList = new List<GameActionData>() });

            Assert.Equal(3, ((UnitTurnGameCommand) turn.MakeClone()).unitId);
            Assert.IsType<PlayerTurnResult>(result.MakeClone());
            // Cloning a PocketUnit keeps its playerId, here 2.
            Assert.Equal(2, new PocketUnit(7, "knight") { playerId = 2 }.MakeClone().playerId);
        }

        [Fact]
        public void AnOperationResponseComesBackWholeWithTheUserData()
        {
            var response = new GetUserDataOpResponse
            {
                opCode = 3, requestId = 5, returnCode = 0, debugMessage = "ok",
                userData = new HopUserData
                {
                    id = "user1",
                    resources = new Dictionary<string, int> { ["gold"] = 100 },
                    heroes = new Dictionary<int, HeroData> { [1] = new HeroData { id = 1, type = "knight", experience = 30 } },
                    monsters = new Dictionary<int, MonsterData> { [2] = new MonsterData { id = 2, type = "giant" } },
                    armies = new Dictionary<int, ArmyData>
                    {
                        [1] = new ArmyData { id = 1, heroes = new List<int> { 1 }, monsters = new List<int> { 2 } }
                    },
                    currentArmyId = 1, nextHeroId = 2, nextMonsterId = 3, nextArmyId = 2
                }
            };

            var back = Assert.IsType<GetUserDataOpResponse>(RoundTrip<ProtoOperationResponse>(response));

            Assert.Equal(3, back.opCode);
            Assert.Equal(5, back.requestId);
            Assert.Equal("ok", back.debugMessage);
            var user = Assert.IsType<HopUserData>(back.userData);
            Assert.Equal("user1", user.id);
            Assert.Equal(100, user.resources["gold"]);
            Assert.Equal("knight", user.heroes[1].type);
            Assert.Equal(30, user.heroes[1].experience);
            Assert.Equal("giant", user.monsters[2].type);
            Assert.Equal(new[] { 1 }, user.armies[1].heroes);
            Assert.Equal(new[] { 2 }, user.armies[1].monsters);
            Assert.Equal(1, user.currentArmyId);
            Assert.Equal(3, user.nextMonsterId);
        }

        [Fact]
        public void UserDataWithEmptyCollectionsComesBackWithoutThemAndStillClones()
        {
            var response = new GetUserDataOpResponse
            {
                userData = new HopUserData
                {
                    id = "carol", resources = new Dictionary<string, int>(), heroes = new Dictionary<int, HeroData>(),
                    monsters = new Dictionary<int, MonsterData>(), armies = new Dictionary<int, ArmyData>()
                }
            };

            // Every dictionary is empty, and the derived type must survive both the round trip and
            // MakeClone.
            var back = (GetUserDataOpResponse) RoundTrip<ProtoOperationResponse>(response).MakeClone();

            Assert.Equal("carol", Assert.IsType<HopUserData>(back.userData).id);
        }

        [Fact]
        public void TheLobbyDataAndCreateBattleRequestsHaveTheirOwnCodes()
        {
            // Only requires the two op codes to differ, with no particular values.
            Assert.NotEqual(new CreatePveBattleOpRequest().opCode, new GetBattleLobbyDataOpRequest().opCode);
        }
    }
}
