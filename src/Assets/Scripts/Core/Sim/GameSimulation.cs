/*
 * Runs a two-player duel turn by turn on top of TurnBasedGameSimulationBase. Initialize builds
 * both players with ids counting up from the left player id, random board positions and full
 * health, and attaches an AI controller to each AI player. Every command goes through
 * ProcessGameCommand, which validates it, changes player state, records action data and advances
 * with NextStep. Update enforces the turn time limit, and CheckForEndBattle declares a winner once
 * a player is defeated. GetGameData snapshots the state for sending.
 */
using System;
using System.Collections.Generic;
using Framework.Common;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.Photon.Data.Battle;
using Games.Duel.AI;
using Games.Duel.Core;
using Games.Duel.Core.Data;
using Games.Duel.Core.Data.Actions;
using Games.Duel.Core.Data.Commands;
using Games.Common.Sim;

namespace Games.Duel.Sim
{
	public class GameSimulation : TurnBasedGameSimulationBase
	{
		public BattleRules rules;
		/// <summary>
		/// Holds only the actions produced by the last processed command; it is replaced on every
		/// command.
		/// </summary>
		public List<GameActionData> actionDataList;

		private List<AIPlayerController> _aiPlayerControllers = new List<AIPlayerController>();

		public GameSimulation(string battleId) : base(battleId) {}

		protected override TurnBasedGameEventBuilderBase CreateEventBuilder()
		{
			return new GameEventBuilder(this);
		}

		public override void Initialize(BattleDescriptionBase battleDescription)
		{
			base.Initialize(battleDescription);
			// The rules are cloned so that later changes to the description do not reach the
			// running battle.
			rules = (BattleRules) battleDescription.rules.MakeClone();

			if (battleDescription.players.Count != 2)
			{
				throw new Exception("players: " + battleDescription.players.Count);
			}

			battleResult = new GameResult();

			// Ids are handed out in the order the players dictionary enumerates, starting at the
			// left id. A third player would pass rightPlayerId and throw.
			var playerId = MagicNumbers.leftPlayerId;
			foreach (var playerDescription in battleDescription.players.Values)
			{
				if (playerId > MagicNumbers.rightPlayerId)
				{
					throw new Exception();
				}

				var player = new Player(playerId, this);
				player.userId = playerDescription.userId;
				player.userName = playerDescription.userName;
				player.health = MagicNumbers.maxPlayerHealth;
				// The start cell is drawn uniformly over cellXCount by cellZCount using the shared
				// random source.
				player.position = new CellPoint(RandomUtils.SharedRandom.Next(MagicNumbers.cellXCount), RandomUtils.SharedRandom.Next(MagicNumbers.cellZCount));
				playerManager.items.Add(player.id, player);

				if (playerDescription.type == PlayerType.AI)
				{
					var aiController = new AIPlayerController(playerId, this);
					_aiPlayerControllers.Add(aiController);
				}

				playerId++;
			}
		}

		public override GameDataBase GetGameData()
		{
			// currentPlayerTurn is sent as 0 when no player holds the turn, and the turn start is
			// sent as DateTime ticks.
			var gameData = new GameData
			{
				id = battleId,
				state = state,
				roundNum = roundNum,
				currentPlayerTurn = currentPlayerTurn != null ? currentPlayerTurn.id : 0,
				turnStartTime = _turnStartTime.Ticks,
				rules = (BattleRules) rules.MakeClone(),
			};

			gameData.playerList = new Dictionary<int, PlayerData>();
			// Positions are cloned so the snapshot does not alias live player state.
			foreach (Player player in playerManager.items.Values)
			{
				var playerData = new PlayerData
				{
					id = player.id,
					userId = player.userId,
					userName = player.userName,
					health = player.health,
					position = player.position.MakeClone(),
				};
				gameData.playerList.Add(playerData.id, playerData);
			}

			return gameData;
		}

		public override void Update()
		{
			base.Update();

			foreach (var aiPlayerController in _aiPlayerControllers)
			{
				aiPlayerController.Update();
			}

			var now = DateTime.Now;
			// A turnTimeLimit of 0 or less disables the timer. For example, with a 30 second
			// limit, a turn that started 31 seconds ago is skipped.
			if (state == GameState.WaitCommands &&
				rules.turnTimeLimit > 0)
			{
				if ((now - _turnStartTime).TotalSeconds >= rules.turnTimeLimit)
				{
					var playerWithTurn = (Player) currentPlayerTurn;
					playerWithTurn.endTurn = true;
					// Timeouts accumulate across turns until the player moves or attacks, which
					// resets the counter. Reaching maxTimeoutSkipTurns gives the win to the
					// opponent.
					playerWithTurn.timeoutSkippedTurns++;
					if (playerWithTurn.timeoutSkippedTurns >= MagicNumbers.maxTimeoutSkipTurns)
					{
						var result = (GameResult) battleResult;
						result.winnerPlayerId = MagicNumbers.GetOpponentPlayerId(currentPlayerTurn.id);
						Finish();
						return ;
					}

					// The timed-out turn is announced, then play moves on with NextStep.
					eventMessenger.Raise(_eventBuilder.CreatePlayerRoundFinishedEvent());
					NextStep();
				}
			}
		}

		protected override bool CheckForEndBattle()
		{
			// The left player is checked first, so if both were defeated the right player would be
			// reported as winner.
			if (playerManager.items[MagicNumbers.leftPlayerId].IsDefeated())
			{

				var result = (GameResult) battleResult;
				result.winnerPlayerId = MagicNumbers.rightPlayerId;
				Finish();
				return true;
			}

			if (playerManager.items[MagicNumbers.rightPlayerId].IsDefeated())
			{
				var result = (GameResult) battleResult;
				result.winnerPlayerId = MagicNumbers.leftPlayerId;
				Finish();
				return true;
			}

			return false;
		}

		protected override void ProcessGameCommand(GameCommandBase command)
		{
			base.ProcessGameCommand(command);

			// Reset for each command so the list holds only this command's results.
			actionDataList = new List<GameActionData>();

			var player = currentPlayerTurn as Player;
			if (command.type == (byte) GameCommandType.Move)
			{
				// A move is accepted only after the player has attacked this turn and before they
				// have moved.
				if (!player.hasAttacked || player.hasMoved)
				{
					throw new Exception();
				}

				var gameCmd = command as MoveGameCommand;

				var sourceCellId = MagicNumbers.PointToCellId(player.position);
				var targetCellId = MagicNumbers.PointToCellId(gameCmd.position);
				// A negative cell id means the point lies off the board.
				if (sourceCellId < 0 || targetCellId < 0)
				{
					throw new Exception();
				}

				// Staying on the same cell counts as a valid move. Any other target must be listed
				// as a neighbour of the source cell.
				var neighbours = true;
				if (sourceCellId != targetCellId)
				{
					neighbours = MagicNumbers.cellNeighbours[sourceCellId].Contains(targetCellId);
				}

				if (!neighbours)
				{
					throw new Exception();
				}

				player.position = gameCmd.position;

				var actionData = new UnitMove_GameActionData
				{
					playerId = player.id,
					position = player.position.MakeClone(),
				};
				actionDataList.Add(actionData);

				player.hasMoved = true;
				// Any real action clears the timeout counter, so only timeouts with no action in
				// between lead to a loss.
				player.timeoutSkippedTurns = 0;
				eventMessenger.Raise(_eventBuilder.CreatePlayerTurnFinishedEvent());
				NextStep();
			}
			else if (command.type == (byte) GameCommandType.Attack)
			{
				if (player.hasAttacked)
				{
					throw new Exception();
				}

				var gameCmd = command as AttackGameCommand;

				var targetCellId = MagicNumbers.PointToCellId(gameCmd.targetCell);
				if (targetCellId < 0)
				{
					throw new Exception();
				}

				var actionData = new UnitAttack_GameActionData
				{
					playerId = player.id,
					targetCell = gameCmd.targetCell.MakeClone(),
					fromCell = player.position.MakeClone(),
				};

				var enemy = (Player) playerManager.items[MagicNumbers.GetOpponentPlayerId(player.id)];
				// Damage lands only when the target cell is exactly the enemy's current position,
				// and each hit costs one health.
				if (enemy.position == gameCmd.targetCell)
				{
					enemy.health--;
					actionData.damage = true;
				}

				actionDataList.Add(actionData);

				// A death action follows the attack in the list when the hit brings health to 0 or
				// below.
				if (actionData.damage && enemy.health <= 0)
				{
					// lose
					var death = new UnitDie_GameActionData
					{
						playerId = enemy.id,
					};
					actionDataList.Add(death);	
				}

				player.hasAttacked = true;
				player.timeoutSkippedTurns = 0;
				eventMessenger.Raise(_eventBuilder.CreatePlayerTurnFinishedEvent());
				NextStep();
			}
			else if (command.type == (byte) GameCommandType.Surrender)
			{
				// Surrender ends the battle at once with the opponent as winner, without calling
				// NextStep.
				player.endTurn = true;
				var result = (GameResult) battleResult;
				result.winnerPlayerId = MagicNumbers.GetOpponentPlayerId(currentPlayerTurn.id);
				Finish();
			}
			else
			{
				throw new InvalidOperationException("Unknown command " + command.type);
			}
		}

		public override void Dispose()
		{
			if (isDisposed)
				return;

			// The AI controllers unsubscribe from the messenger before the base class disposes the
			// rest.
			foreach (var aiPlayerController in _aiPlayerControllers)
			{
				aiPlayerController.Dispose();
			}
			_aiPlayerControllers.Clear();

			base.Dispose();
		}
	}
}
