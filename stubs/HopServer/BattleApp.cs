// Stand-in for the game's Photon server applications, see README.
// The Battle application: runs the battles the Lobby application made, each in the project's own
// simulation of its game type (with the simulation's own AI players).
// - JoinRoom (room id = battle id): a human player of the battle joins; the simulation starts once all
//   its human players have joined; one joining a running battle gets BattleStartedGameEvent with the
//   current game data, then PlayerTurnStartedGameEvent of the current turn.
// - a GameCommandBase (the client's command): goes to the simulation when it is that player's turn.
// - LeaveRoom: the peer gets no more events of the battle (the battle goes on).
// Every game event of a simulation goes to the battle's peers with roomId = battle id. Simulations are
// updated every UpdatePeriodMs on a thread of this application, under Server.sync like everything else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Framework.Common;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Framework.Photon;
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;
using Framework.Photon.Requests;
using Framework.Photon.Responses;
using Games.Common.Sim;
using Games.Heroes.Core.Data.Static;

namespace HopServer
{
	public class BattleApp : ProtoAppBase
	{
		public const int UpdatePeriodMs = 50;

		private static StaticGameData _heroesStaticData;

		private readonly LobbyApp _lobby;

		public BattleApp(string name, Server server, LobbyApp lobby)
			: base(name, server)
		{
			_lobby = lobby;
			var thread = new Thread(UpdateLoop);
			thread.IsBackground = true;
			thread.Name = "battle updates";
			thread.Start();
		}

		// the project's own simulation of the description's game type, initialized with it
		public static TurnBasedGameSimulationBase CreateSimulation(string battleId, BattleDescriptionBase description)
		{
			TurnBasedGameSimulationBase simulation;
			if (description.gameType == Games.Heroes.Core.MagicNumbers.gameType)
			{
				simulation = new Games.Heroes.Sim.GameSimulation(battleId, HeroesStaticData());
			}
			else if (description.gameType == Games.Duel.Core.MagicNumbers.gameType)
			{
				simulation = new Games.Duel.Sim.GameSimulation(battleId);
			}
			else
			{
				throw new ArgumentException("unknown game type " + description.gameType);
			}
			simulation.Initialize(description);
			return simulation;
		}

		// the Heroes unit types, read once from the Resources folder the client reads them from
		private static StaticGameData HeroesStaticData()
		{
			if (_heroesStaticData == null)
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources/Heroes/Json/StaticGameData/UnitTypes.json");
				_heroesStaticData = (StaticGameData) new Games.Heroes.Core.StaticGameDataJsonParser().Parse(File.ReadAllText(file));
			}
			return _heroesStaticData;
		}

		protected override ProtoOperationResponse Handle(Peer peer, ProtoOperationRequest request)
		{
			if (request is JoinRoomOpRequest)
			{
				return Join(peer, request.roomId);
			}
			if (request is LeaveRoomOpRequest)
			{
				return Leave(peer, request.roomId);
			}
			if (request is GameCommandBase)
			{
				return Command(peer, (GameCommandBase) request);
			}
			return null;
		}

		protected override void OnDisconnect(Peer peer)
		{
			foreach (BattleRoom room in _lobby.battles.Values)
			{
				room.battlePeers.Remove(peer);
			}
		}

		private ProtoOperationResponse Join(Peer peer, string battleId)
		{
			BattleRoom room = _lobby.GetBattle(battleId);
			RoomMemberData member;
			if (room == null || !room.members.TryGetValue(peer.userId, out member))
			{
				return Error(ReturnFailed, "no battle " + battleId + " of this user");
			}
			if (room.state != RoomState.Starting && room.state != RoomState.Running)
			{
				return Error(ReturnFailed, "battle " + battleId + " is " + room.state);
			}

			if (!room.battlePeers.Contains(peer))
			{
				room.battlePeers.Add(peer);
			}
			AfterResponse(() => OnJoined(room, peer));
			return new JoinRoomOpResponse { memberData = member.MakeClone() };
		}

		private void OnJoined(BattleRoom room, Peer peer)
		{
			TurnBasedGameSimulationBase simulation = room.simulation;
			if (simulation.state == GameState.WaitStart)
			{
				foreach (string userId in room.members.Keys)
				{
					if (!room.HasBattlePeerOf(userId))
					{
						return;
					}
				}
				Server.Log("battle " + room.id + " starts");
				simulation.eventMessenger.AddAnyEventListener(e => SendGameEvent(room, e));
				_lobby.SetState(room, RoomState.Running);
				simulation.Start();
				return;
			}

			// a running battle: what the player missed
			peer.SendEvent(new BattleStartedGameEvent { roomId = room.id, gameData = simulation.GetGameData() });
			if (simulation.currentPlayerTurn != null &&
				(simulation.state == GameState.WaitCommands || simulation.state == GameState.ProcessCommand))
			{
				peer.SendEvent(new PlayerTurnStartedGameEvent { roomId = room.id, playerId = simulation.currentPlayerTurn.id });
			}
		}

		private ProtoOperationResponse Leave(Peer peer, string battleId)
		{
			BattleRoom room = _lobby.GetBattle(battleId);
			RoomMemberData member;
			if (room == null || !room.members.TryGetValue(peer.userId, out member))
			{
				return Error(ReturnFailed, "no battle " + battleId + " of this user");
			}
			room.battlePeers.Remove(peer);
			return new LeaveRoomOpResponse { memberData = member.MakeClone() };
		}

		private ProtoOperationResponse Command(Peer peer, GameCommandBase command)
		{
			BattleRoom room = _lobby.GetBattle(command.roomId);
			if (room == null || room.state != RoomState.Running || !room.battlePeers.Contains(peer))
			{
				return Error(ReturnFailed, "not in a running battle " + command.roomId);
			}

			TurnBasedGameSimulationBase simulation = room.simulation;
			PlayerBase player;
			if (!simulation.playerManager.items.TryGetValue(command.playerId, out player) || player.userId != peer.userId)
			{
				return Error(ReturnFailed, "player " + command.playerId + " is not this user's");
			}
			if (simulation.state != GameState.WaitCommands || simulation.currentPlayerTurn != player)
			{
				return Error(ReturnFailed, "not the turn of player " + command.playerId);
			}

			simulation.AddGameCommand(command);
			return new ProtoOperationResponse();
		}

		private void SendGameEvent(BattleRoom room, IEvent e)
		{
			var gameEvent = e as GameEventBase;
			if (gameEvent == null)
			{
				return;
			}
			gameEvent.roomId = room.id;
			foreach (Peer peer in room.battlePeers.ToArray())
			{
				peer.SendEvent(gameEvent);
			}
			if (gameEvent is BattleFinishedGameEvent)
			{
				Server.Log("battle " + room.id + " finished");
				_lobby.SetState(room, RoomState.Finished);
			}
		}

		private void UpdateLoop()
		{
			while (true)
			{
				Thread.Sleep(UpdatePeriodMs);
				lock (server.sync)
				{
					foreach (BattleRoom room in new List<BattleRoom>(_lobby.battles.Values))
					{
						if (room.state == RoomState.Running)
						{
							Update(room);
						}
					}
				}
			}
		}

		private void Update(BattleRoom room)
		{
			try
			{
				room.simulation.Update();
			}
			catch (Exception ex)
			{
				// a command the rules refuse throws here; the simulation offers the turn again
				Server.Log("battle " + room.id + " update failed: " + ex);
			}
		}
	}
}
