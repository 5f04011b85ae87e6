/*
 * Tests client classes as components on GameObjects of the headless engine. They sit in the xUnit
 * collection "Engine", so they never run in parallel with other tests of that collection. A
 * request from the DB mediator goes to a fake proxy, which answers it during the send by passing
 * its preset response, stamped with the request's id, to the base class's response handling. The
 * test can therefore check a callback's result right after the call that sent the request.
 */
using System.Collections.Generic;
using App;
using ClientFramework.Battles;
using ClientFramework.Battles.Launchers;
using ClientFramework.DB;
using ClientFramework.Lobby;
using ClientFramework.Server;
using Framework.GameCore.Data;
using Framework.Photon;
using Framework.Photon.Data.Battle;
using Framework.Photon.Data.Users;
using Framework.Photon.Requests.DB;
using HopShared.App.Data;
using UnityEngine;
using Xunit;

namespace Hop.Tests
{
    /// <summary>The client's login, user data and launchers on plain input, without a server.</summary>
    [Collection("Engine")]
    public class ClientTests
    {
        /// <summary>Answers every request at once with the test's response.</summary>
        private class AnsweringProxy : BasicServerProxy
        {
            /// <summary>
            /// Set by the test after Connect. The same object answers every request, with only its
            /// requestId replaced each time.
            /// </summary>
            public ProtoOperationResponse answer;

            protected override void SendProtoOperationRequest(ProtoOperationRequest request)
            {
                answer.requestId = request.requestId;
                // The answer is handled inside the send itself, not on a later frame.
                ProcessProtoOperationResponse(answer);
            }
        }

        private class AnsweredDBMediator : DBMediator
        {
            public AnsweringProxy server
            {
                get { return (AnsweringProxy) _server; }
            }

            protected override BasicServerProxy CreateServerProxy()
            {
                return new GameObject("Server").AddComponent<AnsweringProxy>();
            }
        }

        [Fact]
        public void TheLoginRequestAsLoggedShowsTheUserButNotThePassword()
        {
            var request = new LoginOpRequest { loginData = new CustomUserLoginData { userId = "alice", password = "secret" } };
            var fbRequest = new LoginOpRequest { loginData = new FBUserLoginData { userId = "alice", accessToken = "secret" } };

            // The login request's text names the user but shows neither the password nor, for a
            // Facebook login, the access token.
            Assert.Contains("userId=alice", request.ToString());
            Assert.DoesNotContain("secret", request.ToString());
            Assert.DoesNotContain("secret", fbRequest.ToString());
        }

        [Fact]
        public void AVersionOfMajorAndMinorOnlyHasBuildAndRevisionZero()
        {
            // "0.1" becomes major 0, minor 1 and build 0; it prints with three parts and compares
            // equal, by ==, to VersionData(0, 1, 0).
            var version = new VersionData("0.1");

            Assert.Equal("0.1.0", version.ToString());
            Assert.True(version == new VersionData(0, 1, 0));
        }

        [Fact]
        public void AFailedGetUserDataAnswersFalse()
        {
            var db = new GameObject("DBMediator").AddComponent<AnsweredDBMediator>();
            db.Connect("localhost:5055", "HopDB");
            // The answer is preset to returnCode 1 with a debug message before GetUserData sends
            // its request.
            db.server.answer = new ProtoOperationResponse { returnCode = 1, debugMessage = "no such user" };
            // Starts as null. Assert.False on a bool? fails on null, so the test also fails if the
            // callback never ran.
            bool? result = null;

            db.GetUserData((success, userData) => result = success);

            Assert.False(result);
        }

        [Fact]
        public void UserDataLoadedAfterLoginIsWhatTheRepositoryHolds()
        {
            var user = new HopAppUser();

            user.InitUserData(new HopUserData
            {
                heroes = new Dictionary<int, HeroData> { [1] = new HeroData { id = 1, type = "knight" } },
                armies = new Dictionary<int, ArmyData> { [1] = new ArmyData { id = 1, heroes = new List<int> { 1 } } },
                currentArmyId = 1
            });

            // The repository's items are the very collections the user exposes, not copies. This
            // includes monsters, although the loaded data sets none.
            Assert.Same(user.heroes, user.repository.GetItem("heroes"));
            Assert.Same(user.monsters, user.repository.GetItem("monsters"));
            Assert.Same(user.armies, user.repository.GetItem("armies"));
            Assert.Equal("knight", user.heroes.GetItem(1).type);
        }

        [Fact]
        public void APveLauncherDisposedBeforeTheLobbyAnsweredIsDisposedWhole()
        {
            var lobbyMediator = new GameObject("LobbyMediator").AddComponent<LobbyMediator>();
            var battleMediator = new GameObject("BattleMediator").AddComponent<BattleMediator>();
            var launcher = new GameObject("pve battle launcher").AddComponent<PveBattleLauncher>();
            // A PvE launcher for the "duel" game type, with null for the last two arguments.
            // Dispose is called right after Initialize, before any lobby answer.
            launcher.Initialize(new BattleDescriptionBase { gameType = "duel" }, lobbyMediator, battleMediator, null, null);

            launcher.Dispose();

            Assert.True(launcher.isDisposed);
        }
    }
}
