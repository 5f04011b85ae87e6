/*
 * Unit tests for LobbyInfoCollection, the store of battle lobby info keyed by battle id. Each test
 * feeds it short or full lobby data, state changes or removals, then reads the user's battles
 * through GetUserBattleLobbies and counts the change events its messenger raises. The constructor
 * builds one shared application logged in as the test user, and the collection's per-user answers
 * depend on that user.
 */
using System.Collections.Generic;
using System.Linq;
using ClientFramework.App;
using ClientFramework.Lobby;
using Framework.Common;
using Framework.Photon;
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;
using Framework.Photon.Data.Users;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hop.Tests
{
	// The lobby's view of the user's battles: what the rejoin offer (J9) and the launchers (J5–J8) read.
	[Collection("Engine")]
	public class LobbyInfoCollectionTests
	{
		private const string User = "alice";
		/// <summary>
		/// The event type that the EventLog assertions count as a change notification.
		/// </summary>
		private const int Changed = 20301;

		// BattleLobbyInfo takes the user from ClientApplication.instance: a bare application logged in as alice
		private class TestApplication : ClientApplication
		{
			protected override void InitAppUser()
			{
				appUser = new AppUser();
				// The id must equal User so that members built with User count as this user's.
				appUser.InitAuthData(new CustomUserAuthData { userId = User });
				appUser.InitSocialData(new UserSocialData { nickName = "Alice" });
			}
		}

		/// <summary>
		/// Guards the one-time creation of the application objects. xUnit builds a new instance of
		/// this class for each test.
		/// </summary>
		private static readonly object Sync = new object();

		public LobbyInfoCollectionTests()
		{
			lock (Sync)
			{
				// The objects are built only while no application instance exists, so later
				// constructors reuse the first one.
				if (ClientApplication.instance == null)
				{
					var app = new GameObject("App");
					var canvas = new GameObject("Canvas");
					canvas.transform.SetParent(app.transform);
					canvas.AddComponent<Canvas>();
					canvas.AddComponent<CanvasScaler>();
					app.AddComponent<TestApplication>();
				}
			}
		}

		/// <summary>
		/// Builds short lobby data with a duel description. By default it has 2 members, 1 of them
		/// online.
		/// </summary>
		private static ShortBattleLobbyData Short(string battleId, RoomState state, int members = 2, int online = 1)
		{
			return new ShortBattleLobbyData
			{
				battleId = battleId,
				roomState = state,
				memberCount = members,
				onlineMemberCount = online,
				battleDescription = new BattleDescriptionBase { gameType = "duel" }
			};
		}

		/// <summary>
		/// roomId defaults to "b1", so member data for any other battle must pass its own id, as b2
		/// does below.
		/// </summary>
		private static RoomMemberData Member(string userId, RoomMemberRole role, bool inRoom, string roomId = "b1")
		{
			return new RoomMemberData { userId = userId, userName = userId, memberRole = role, roomId = roomId, currentlyInRoom = inRoom };
		}

		private static List<string> UserBattles(LobbyInfoCollection lobbies)
		{
			// Sorting the ids makes the comparison independent of the order the collection returns
			// them in.
			return lobbies.GetUserBattleLobbies().Select(info => info.id).OrderBy(id => id).ToList();
		}

		[Fact]
		public void UserBattlesAreTheUnfinishedOnesWhereTheUserIsAPlayer()
		{
			var lobbies = new LobbyInfoCollection();
			// Of the six battles, only starting and running have the user as Player in an
			// unfinished state. Finished and closed are over, watched has him as spectator, and
			// other has no member data.
			lobbies.UpdateShortBattleLobbyData(Short("starting", RoomState.Starting), Member(User, RoomMemberRole.Player, false));
			lobbies.UpdateShortBattleLobbyData(Short("running", RoomState.Running), Member(User, RoomMemberRole.Player, true));
			lobbies.UpdateShortBattleLobbyData(Short("finished", RoomState.Finished), Member(User, RoomMemberRole.Player, true));
			lobbies.UpdateShortBattleLobbyData(Short("closed", RoomState.Closed), Member(User, RoomMemberRole.Player, true));
			lobbies.UpdateShortBattleLobbyData(Short("watched", RoomState.Running), Member(User, RoomMemberRole.Spectator, true));
			lobbies.UpdateShortBattleLobbyData(Short("other", RoomState.Running), null);

			Assert.Equal(new[] { "running", "starting" }, UserBattles(lobbies));
			// Even with null member data the info gets a member, and its role is NotInRoom.
			Assert.Equal(RoomMemberRole.NotInRoom, lobbies.GetItem("other").userMemberData.memberRole);

			// a battle that finishes is no longer his
			lobbies.UpdateRoomState("running", RoomState.Finished);
			Assert.Equal(new[] { "starting" }, UserBattles(lobbies));
		}

		[Fact]
		public void ShortDataAddsABattleThenUpdatesItsStateCountsAndTheUsersMembership()
		{
			var lobbies = new LobbyInfoCollection();
			var log = new EventLog(lobbies.eventMessenger);

			// The second update for the same id changes state, counts and membership on the single
			// entry. Each update raises one change event, 2 in all.
			lobbies.UpdateShortBattleLobbyData(Short("b1", RoomState.Preparing, 2, 1), Member(User, RoomMemberRole.Player, false));
			lobbies.UpdateShortBattleLobbyData(Short("b1", RoomState.Running, 2, 2), Member(User, RoomMemberRole.Player, true));

			BattleLobbyInfo info = lobbies.GetItem("b1");
			Assert.Single(lobbies.GetKeys());
			Assert.Equal("duel", info.battleDescription.gameType);
			Assert.Equal(RoomState.Running, info.roomState);
			Assert.Equal(2, info.memberCount);
			Assert.Equal(2, info.onlineMemberCount);
			Assert.Equal(User, info.userMemberData.userId);
			Assert.True(info.userMemberData.currentlyInRoom);
			Assert.Equal(2, log.events.Count(e => e.eventType == Changed));
		}

		[Fact]
		public void FullDataTakesTheDescriptionAndTheUsersMemberFromTheMembersUntilHeLeaves()
		{
			var lobbies = new LobbyInfoCollection();
			var data = new BattleLobbyData
			{
				battleId = "b1",
				roomState = RoomState.Starting,
				battleDescription = new BattleDescriptionBase { gameType = "heroes" },
				members = new Dictionary<string, RoomMemberData>
				{
					{ User, Member(User, RoomMemberRole.Player, true) },
					{ "bob", Member("bob", RoomMemberRole.Player, false) }
				}
			};

			// Full data takes its counts from the members dictionary: 2 members, of whom only the
			// user is currently in the room, so 1 is online.
			BattleLobbyInfo info = lobbies.UpdateFullBattleLobbyData(data);

			Assert.Same(info, lobbies.GetItem("b1"));
			Assert.Equal("heroes", info.battleDescription.gameType);
			Assert.Equal(RoomState.Starting, info.roomState);
			Assert.Equal(2, info.memberCount);
			Assert.Equal(1, info.onlineMemberCount);
			Assert.Equal(RoomMemberRole.Player, info.userMemberData.memberRole);
			Assert.Equal(new[] { "b1" }, UserBattles(lobbies));

			// the user leaving the room (LeaveRoom's answer) takes it out of his battles
			lobbies.RemoveUserFromLobby("b1", User);
			// Removing the user drops the member count from 2 to 1 and the online count from 1 to
			// 0, because he was the only one online.
			Assert.Equal(1, info.memberCount);
			Assert.Equal(0, info.onlineMemberCount);
			Assert.Empty(UserBattles(lobbies));
		}

		[Fact]
		public void RoomStateChangesRaiseOnlyWhenTheStateIsNewAndRemovedBattlesAreGone()
		{
			var lobbies = new LobbyInfoCollection();
			lobbies.UpdateShortBattleLobbyData(Short("b1", RoomState.Preparing), Member(User, RoomMemberRole.Player, true));
			lobbies.UpdateShortBattleLobbyData(Short("b2", RoomState.Running), Member(User, RoomMemberRole.Player, true, "b2"));
			// The log is created after the setup updates, so only the calls below are counted.
			var log = new EventLog(lobbies.eventMessenger);

			// The repeated Starting and the unknown id raise nothing, which leaves 1 event.
			// Removing b2 adds one more while the unknown id adds none, so the total is 2.
			lobbies.UpdateRoomState("b1", RoomState.Starting);
			lobbies.UpdateRoomState("b1", RoomState.Starting);
			lobbies.UpdateRoomState("unknown", RoomState.Running);
			Assert.Equal(RoomState.Starting, lobbies.GetItem("b1").roomState);
			Assert.Equal(1, log.events.Count(e => e.eventType == Changed));

			lobbies.RemoveBattles(new List<string> { "b2", "unknown" });
			Assert.Null(lobbies.GetItem("b2"));
			Assert.Equal(new[] { "b1" }, UserBattles(lobbies));
			Assert.Equal(2, log.events.Count(e => e.eventType == Changed));
		}
	}
}
