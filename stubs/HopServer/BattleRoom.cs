// Stand-in for the game's Photon server applications, see README.
// One battle: made by the Lobby application (its lobby room: the human players as members, the room state),
// run by the Battle application (the project's own simulation of the game type, the Battle peers in it).
using System.Collections.Generic;
using Framework.GameCore;
using Framework.Photon;
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;
using Games.Common.Sim;

namespace HopServer
{
	public class BattleRoom
	{
		public readonly string id;
		public readonly BattleDescriptionBase description;
		public readonly TurnBasedGameSimulationBase simulation;
		public RoomState state;
		// the human players by user id; currentlyInRoom: the user is in the lobby room
		public readonly Dictionary<string, RoomMemberData> members = new Dictionary<string, RoomMemberData>();
		// the Battle application's peers in the battle, who get its game events
		public readonly List<Peer> battlePeers = new List<Peer>();

		public BattleRoom(string id, BattleDescriptionBase description, TurnBasedGameSimulationBase simulation, RoomState state)
		{
			this.id = id;
			this.description = description;
			this.simulation = simulation;
			this.state = state;
			foreach (PlayerDescriptionBase player in description.players.Values)
			{
				if (player.type == PlayerType.Player)
				{
					members[player.userId] = new RoomMemberData
					{
						userId = player.userId,
						userName = player.userName,
						memberRole = RoomMemberRole.Player,
						roomId = id
					};
				}
			}
		}

		// not yet finished nor dissolved
		public bool isCurrent
		{
			get { return state != RoomState.Finished && state != RoomState.Closed; }
		}

		public bool HasBattlePeerOf(string userId)
		{
			return battlePeers.Exists(peer => peer.userId == userId);
		}

		public BattleLobbyData ToLobbyData()
		{
			var data = new BattleLobbyData
			{
				battleId = id,
				roomState = state,
				battleDescription = description.MakeClone()
			};
			foreach (RoomMemberData member in members.Values)
			{
				data.members[member.userId] = member.MakeClone();
			}
			return data;
		}

		public ShortBattleLobbyData ToShortData()
		{
			var data = new ShortBattleLobbyData
			{
				battleId = id,
				roomState = state,
				memberCount = members.Count,
				battleDescription = description.MakeClone()
			};
			foreach (RoomMemberData member in members.Values)
			{
				if (member.currentlyInRoom)
				{
					data.onlineMemberCount++;
				}
			}
			return data;
		}
	}
}
