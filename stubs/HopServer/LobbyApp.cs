// Stand-in for the game's Photon server applications, see README.
// The Lobby application: makes the battles and keeps their lobby rooms.
// - GetCurrentBattles: the user's unfinished battles and his membership in each.
// - CreatePveBattle: a battle of the client's description (the user against AI players), state Starting.
// - JoinAutoLobbyRoom (room "AutoLobby"): the user waits for a game type; two waiting users of one game
//   type make a battle (state Preparing) of a description built here from their own player descriptions,
//   and both get BattleLobbyCreatedEvent. LeaveRoom "AutoLobby" leaves the queue.
// - JoinRoom / LeaveRoom of a battle's lobby room: when all its players are in, the room becomes
//   Starting (RoomStateChangedEvent); one leaving (or disconnecting) before that dissolves it (Closed).
// Every state change goes to the members' Lobby peers as RoomStateChangedEvent.
using System;
using System.Collections.Generic;
using Framework.GameCore;
using Framework.Photon;
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;
using Framework.Photon.Events.Common;
using Framework.Photon.Events.Lobby;
using Framework.Photon.Requests;
using Framework.Photon.Responses;

namespace HopServer
{
	public class LobbyApp : ProtoAppBase
	{
		public const int PvpTurnTimeLimit = 60;

		public readonly Dictionary<string, BattleRoom> battles = new Dictionary<string, BattleRoom>();

		// the auto lobby: users waiting for an opponent, in arrival order
		private readonly List<JoinAutoLobbyRoomOpRequest> _queue = new List<JoinAutoLobbyRoomOpRequest>();
		private readonly List<Peer> _queuePeers = new List<Peer>();
		private int _nextBattleId;

		public LobbyApp(string name, Server server)
			: base(name, server)
		{
		}

		public BattleRoom GetBattle(string battleId)
		{
			BattleRoom room;
			return battleId != null && battles.TryGetValue(battleId, out room) ? room : null;
		}

		public void SetState(BattleRoom room, RoomState state)
		{
			if (room.state == state)
			{
				return;
			}
			room.state = state;
			SendState(room);
			if (state == RoomState.Closed)
			{
				battles.Remove(room.id);
			}
		}

		protected override ProtoOperationResponse Handle(Peer peer, ProtoOperationRequest request)
		{
			if (request is GetCurrentBattlesOpRequest)
			{
				return GetCurrentBattles(peer);
			}
			if (request is CreatePveBattleOpRequest)
			{
				return CreatePveBattle(peer, (CreatePveBattleOpRequest) request);
			}
			if (request is JoinAutoLobbyRoomOpRequest)
			{
				return JoinAutoLobby(peer, (JoinAutoLobbyRoomOpRequest) request);
			}
			if (request is JoinRoomOpRequest)
			{
				return JoinRoom(peer, request.roomId);
			}
			if (request is LeaveRoomOpRequest)
			{
				return LeaveRoom(peer, request.roomId);
			}
			return null;
		}

		protected override void OnDisconnect(Peer peer)
		{
			RemoveFromQueue(peer);
			if (peer.userId == null || peers.Exists(other => other.userId == peer.userId))
			{
				return;
			}
			foreach (BattleRoom room in new List<BattleRoom>(battles.Values))
			{
				RoomMemberData member;
				if (room.members.TryGetValue(peer.userId, out member))
				{
					LeaveBattleLobby(room, member);
				}
			}
		}

		private ProtoOperationResponse GetCurrentBattles(Peer peer)
		{
			var response = new GetCurrentBattlesOpResponse
			{
				battleLobbyDict = new Dictionary<string, ShortBattleLobbyData>(),
				userLobbyMemberDict = new Dictionary<string, RoomMemberData>()
			};
			foreach (BattleRoom room in battles.Values)
			{
				RoomMemberData member;
				if (room.isCurrent && room.members.TryGetValue(peer.userId, out member))
				{
					response.battleLobbyDict[room.id] = room.ToShortData();
					response.userLobbyMemberDict[room.id] = member.MakeClone();
				}
			}
			return response;
		}

		private ProtoOperationResponse CreatePveBattle(Peer peer, CreatePveBattleOpRequest request)
		{
			BattleDescriptionBase description = request.battleDescription;
			if (description == null || description.players == null)
			{
				return Error(ReturnFailed, "no battle description");
			}
			if (request.gameType != null)
			{
				description.gameType = request.gameType;
			}

			// the user himself and AI players only
			PlayerDescriptionBase user;
			if (!description.players.TryGetValue(peer.userId, out user) || user.type != PlayerType.Player)
			{
				return Error(ReturnFailed, "the user is not a player of this battle");
			}
			foreach (PlayerDescriptionBase player in description.players.Values)
			{
				if (player != user && player.type != PlayerType.AI)
				{
					return Error(ReturnFailed, "a pve battle has only AI opponents");
				}
			}
			user.userName = UserName(peer.userId);

			BattleRoom room = CreateBattle(description, RoomState.Starting);
			if (room == null)
			{
				return Error(ReturnFailed, "bad battle description");
			}
			room.members[peer.userId].currentlyInRoom = true;
			return new CreatePveBattleOpResponse { battleLobbyData = room.ToLobbyData() };
		}

		private ProtoOperationResponse JoinAutoLobby(Peer peer, JoinAutoLobbyRoomOpRequest request)
		{
			PlayerDescriptionBase player = request.playerDescription;
			if (player == null || (request.gameType != Games.Heroes.Core.MagicNumbers.gameType &&
				request.gameType != Games.Duel.Core.MagicNumbers.gameType))
			{
				return Error(ReturnFailed, "no player description or unknown game type " + request.gameType);
			}
			var heroesPlayer = player as Games.Heroes.Core.Data.PlayerDescription;
			if (request.gameType == Games.Heroes.Core.MagicNumbers.gameType)
			{
				if (heroesPlayer == null)
				{
					return Error(ReturnFailed, "a heroes player needs a heroes player description");
				}
				if (heroesPlayer.pocketUnits == null)
				{
					heroesPlayer.pocketUnits = new List<Games.Heroes.Core.Data.PocketUnit>();
				}
			}
			player.userId = peer.userId;
			player.userName = UserName(peer.userId);
			player.type = PlayerType.Player;

			RemoveFromQueue(peer);
			_queue.Add(request);
			_queuePeers.Add(peer);
			AfterResponse(() => MatchPlayers(request.gameType));

			return new JoinRoomOpResponse { memberData = AutoLobbyMember(peer, RoomMemberRole.Player, true) };
		}

		// two (different) users waiting for one game type make a battle
		private void MatchPlayers(string gameType)
		{
			int first = _queue.FindIndex(entry => entry.gameType == gameType);
			int second = first < 0 ? -1 : _queue.FindIndex(first + 1, entry => entry.gameType == gameType &&
				entry.playerDescription.userId != _queue[first].playerDescription.userId);
			if (second < 0)
			{
				return;
			}
			JoinAutoLobbyRoomOpRequest[] requests = { _queue[first], _queue[second] };
			Peer[] players = { _queuePeers[first], _queuePeers[second] };
			foreach (Peer peer in players)
			{
				RemoveFromQueue(peer);
			}

			BattleDescriptionBase description;
			if (gameType == Games.Heroes.Core.MagicNumbers.gameType)
			{
				description = new Games.Heroes.Core.Data.BattleDescription
				{
					rules = new Games.Heroes.Core.Data.BattleRules { turnTimeLimit = PvpTurnTimeLimit }
				};
			}
			else
			{
				description = new BattleDescriptionBase
				{
					rules = new Games.Duel.Core.Data.BattleRules { turnTimeLimit = PvpTurnTimeLimit }
				};
			}
			description.gameType = gameType;
			foreach (JoinAutoLobbyRoomOpRequest request in requests)
			{
				description.players[request.playerDescription.userId] = request.playerDescription;
			}

			BattleRoom room = CreateBattle(description, RoomState.Preparing);
			if (room == null)
			{
				return;
			}
			foreach (Peer peer in players)
			{
				peer.SendEvent(new BattleLobbyCreatedEvent { roomId = PhotonConstants.autoLobbyRoomId, lobbyRoomId = room.id });
			}
		}

		private ProtoOperationResponse JoinRoom(Peer peer, string roomId)
		{
			BattleRoom room = GetBattle(roomId);
			RoomMemberData member;
			if (room == null || !room.isCurrent || !room.members.TryGetValue(peer.userId, out member))
			{
				return Error(ReturnFailed, "no battle " + roomId + " of this user");
			}

			member.currentlyInRoom = true;
			if (room.state == RoomState.Preparing && !new List<RoomMemberData>(room.members.Values).Exists(m => !m.currentlyInRoom))
			{
				room.state = RoomState.Starting;
				AfterResponse(() => SendState(room));
			}
			return new JoinLobbyRoomOpResponse { battleLobbyData = room.ToLobbyData() };
		}

		private ProtoOperationResponse LeaveRoom(Peer peer, string roomId)
		{
			if (roomId == PhotonConstants.autoLobbyRoomId)
			{
				RemoveFromQueue(peer);
				return new LeaveRoomOpResponse { memberData = AutoLobbyMember(peer, RoomMemberRole.NotInRoom, false) };
			}

			BattleRoom room = GetBattle(roomId);
			RoomMemberData member;
			if (room == null || !room.members.TryGetValue(peer.userId, out member))
			{
				return Error(ReturnFailed, "no battle " + roomId + " of this user");
			}
			var response = new LeaveRoomOpResponse { memberData = member.MakeClone() };
			response.memberData.currentlyInRoom = false;
			AfterResponse(() => LeaveBattleLobby(room, member));
			return response;
		}

		// a player out of the lobby room; before the battle starts that dissolves it
		private void LeaveBattleLobby(BattleRoom room, RoomMemberData member)
		{
			member.currentlyInRoom = false;
			if (room.state == RoomState.Preparing)
			{
				SetState(room, RoomState.Closed);
			}
		}

		private BattleRoom CreateBattle(BattleDescriptionBase description, RoomState state)
		{
			string battleId = "battle" + ++_nextBattleId;
			try
			{
				var room = new BattleRoom(battleId, description, BattleApp.CreateSimulation(battleId, description), state);
				battles[battleId] = room;
				Server.Log("battle " + battleId + " " + description.gameType + " made for " + string.Join(", ", room.members.Keys));
				return room;
			}
			catch (Exception ex)
			{
				Server.Log("battle " + battleId + " not made: " + ex.Message);
				return null;
			}
		}

		private void SendState(BattleRoom room)
		{
			foreach (Peer peer in peers.ToArray())
			{
				if (peer.userId != null && room.members.ContainsKey(peer.userId))
				{
					peer.SendEvent(new RoomStateChangedEvent { roomId = room.id, roomState = room.state });
				}
			}
		}

		private void RemoveFromQueue(Peer peer)
		{
			int index;
			while ((index = _queuePeers.IndexOf(peer)) >= 0)
			{
				_queue.RemoveAt(index);
				_queuePeers.RemoveAt(index);
			}
		}

		private RoomMemberData AutoLobbyMember(Peer peer, RoomMemberRole role, bool inRoom)
		{
			return new RoomMemberData
			{
				userId = peer.userId,
				userName = UserName(peer.userId),
				memberRole = role,
				roomId = PhotonConstants.autoLobbyRoomId,
				currentlyInRoom = inRoom
			};
		}

		private string UserName(string userId)
		{
			UserRecord user = server.users.Get(userId);
			return user != null ? user.name : userId;
		}
	}
}
