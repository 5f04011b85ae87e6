/*
 * Runs a duel on a 3x3 grid. Initialize builds GameData and one Player per user description,
 * starting the left player at (0,2) and the right player at (2,0), both at full health. Each step
 * calls TurnAction on every player and checks for a winner before handing the turn on. Commands
 * are processed one per Update: an attack marks the player as having attacked and may damage the
 * opponent, a move shifts the player to an adjacent cell, and a surrender ends the battle.
 * actionDataList holds the actions of the latest command for the turn-finished event and is
 * cleared at each round and each step.
 */
using System;
using Framework.Common;
using Framework.GameCore;
using Framework.GameCore.Data;
using Games.Duel.Core;
using Games.Duel.Core.Data;
using Games.Common.Sim;
using Framework.Photon.Data.Battle;
using Games.Duel.Core.Data.Commands;
using System.Collections.Generic;
using Games.Duel.Core.Data.Actions;
using Framework.GameCore.Data.GameOperations;

namespace Games.Duel.Sim
{
    public class GameSimulation : TurnBasedGameSimulationBase
	{
		public GameData data { get; private set; }

        public List< GameActionData > actionDataList { get; private set; }

		public GameSimulation( string battleId ) : base( battleId )
		{
			this.actionDataList = new List< GameActionData >();
		}

		public override void Initialize( BattleDescriptionBase battleDescription )
		{
			// The base call comes first: it creates the event builder, sets WaitStart, and throws
			// if the battle was already initialised.
			base.Initialize( battleDescription );
            
            this.data = new GameData
            {
                id                  = this.battleId,
                playerList          = new Dictionary<int, PlayerData>(),
                roundNum            = 0,
                currentPlayerTurn   = 0,
                state               = GameState.WaitStart,
                rules               = (battleDescription.rules as BattleRules).MakeClone() as BattleRules
            };

            // Ids follow the order of usersDescriptions: the first user gets leftPlayerId (1) and
            // the second gets rightPlayerId (2). A third user throws, because only those two ids
            // have starting cells.
            int playerId = MagicNumbers.leftPlayerId;

            foreach (var userBattleDescr in battleDescription.usersDescriptions)
            {
                var userDescr = userBattleDescr as UserBattleDescription;

                var playerData = new PlayerData
                {
                    id          = playerId,
                    userId      = userDescr.userId,
                    userName    = userDescr.userName
                };

                if (playerId == MagicNumbers.rightPlayerId)
                {
                    playerData.position = new CellPoint(MagicNumbers.cellXCount - 1, 0);
                    playerData.health = MagicNumbers.maxPlayerHealth;
                }
                else if (playerId == MagicNumbers.leftPlayerId)
                {
                    playerData.position = new CellPoint(0, MagicNumbers.cellZCount - 1);
                    playerData.health = MagicNumbers.maxPlayerHealth;
                }
                else
                {
                    throw new Exception();
                }

                // Each id is added to both GameData and PlayerManager, and the Player is
                // constructed from the same PlayerData object.
                data.playerList.Add(playerId, playerData);
                playerManager.items.Add(playerId, new Player(playerData));
                ++playerId;
            }
		}

		public override GameDataBase GetGameData()
		{
			return this.data;
        }
        
        protected override TurnBasedGameEventBuilderBase CreateEventBuilder()
        {
            return new GameEventBuilder(this);
        }

        protected override void StartNewRound()
        {
            // Cleared before the base call, because base StartNewRound goes on into NextStep.
            actionDataList.Clear();

            base.StartNewRound();
        }

        protected override void NextStep()
        {
            actionDataList.Clear();

            // Every player's TurnAction runs on each step, before the battle-end check.
            foreach (var player in this.playerManager.items.Values)
            {
                (player as Player).TurnAction();
            }
            
            // Checked here so that a battle ending after TurnAction never reaches base NextStep.
            if (CheckForEndBattle())
            {
                return;
            }

            base.NextStep();
        }

        protected override bool CheckForEndBattle()
        {
            var opponents = this.playerManager.items;

            // With a single player, the left player wins on reaching the row z = 0.
            if (1 == opponents.Count)
            {
                var player = opponents[MagicNumbers.leftPlayerId] as Player;

                if (player.position.Equals(new CellPoint(player.position.x, 0)))
                {
                    var result = new GameResult
                    {
                        winnerPlayerId = MagicNumbers.leftPlayerId
                    };
                    this.battleResult = result;

                    FinishCurrentRound();
                    Finish();

                    return true;
                }
            }
            else if (2 == opponents.Count)
            {
                // 1. find player with max health
                var winnerPlayer = opponents[MagicNumbers.leftPlayerId] as Player;
                var otherPlayer = opponents[MagicNumbers.rightPlayerId] as Player;

                // Higher health on the right makes the right player the winner. On equal health
                // the left player stays the winner at this point.
                if (winnerPlayer.data.health < otherPlayer.data.health)
                {
                    winnerPlayer = opponents[MagicNumbers.rightPlayerId] as Player;
                    otherPlayer = opponents[MagicNumbers.leftPlayerId] as Player;
                }

                // 2. if health is equal - choose leftPlayer as winner
                if (winnerPlayer.data.health == otherPlayer.data.health &&
                    (winnerPlayer.data.position.x > otherPlayer.data.position.x))
                {
                    winnerPlayer = opponents[MagicNumbers.leftPlayerId] as Player;
                    otherPlayer = opponents[MagicNumbers.rightPlayerId] as Player;
                }

                // 3. winner if on the way close to target
                if (winnerPlayer.position.z - 1 < otherPlayer.position.z)
                {
                    var result = new GameResult
                    {
                        winnerPlayerId = winnerPlayer.id
                    };
                    this.battleResult = result;

                    FinishCurrentRound();
                    Finish();

                    return true;
                }
            }
            else
            {
                // A player count other than one or two never ends the battle here.
                return false;
            }

            return false;
        }
        
        protected override void ProcessGameCommand(GameCommandBase command)
        {
            // The base throws on the wrong state or the wrong player, so nothing is applied for
            // such commands.
            base.ProcessGameCommand(command);

            switch (command.type)
            {
                case GameCommandType.MOVE:
                    ProcessMoveCommand(command as MoveGameCommand);
                    break;

                case GameCommandType.ATTACK:
                    ProcessAttackCommand(command as AttackGameCommand);
                    break;

                case GameCommandType.SURRENDER:
                    ProcessSurrenderCommand(command as SurrenderGameCommand);
                    break;
            }

            // After a move or an attack, a player who has attacked goes on to NextStep. Otherwise
            // the state returns to WaitCommands and turn-started is raised again for the same
            // player. Surrender skips this because the battle has already finished.
            if (command.type == GameCommandType.MOVE || command.type == GameCommandType.ATTACK)
            {
                if ((this.currentPlayerTurn as Player).hasAttacked)
                {
                    NextStep();
                }
                else
                {
                    this.state = GameState.WaitCommands;
                    this.eventMessenger.Raise(_eventBuilder.CreatePlayerTurnStartedEvent());
                }
            }
        }

        void ProcessMoveCommand(MoveGameCommand command)
        {
            // Rejected when the target is off the board, or when the current cell is on the board
            // and the target is not among its neighbours. Staying on the current cell is rejected
            // too, since a cell is not in its own list; for example, 4 to 8 and 4 to 4 both fail.
            // A rejected move sets isDone false and records nothing.
            var posId = MagicNumbers.PointToCellId(command.position);

            if (posId < 0 || (true == MagicNumbers.cellNeighbours.ContainsKey(MagicNumbers.PointToCellId((this.currentPlayerTurn as Player).position)) &&
                 false == MagicNumbers.cellNeighbours[MagicNumbers.PointToCellId((this.currentPlayerTurn as Player).position)].Contains(posId)))
            {
                command.isDone = false;
                return;
            }

            // Only this move is kept as the step's action.
            actionDataList.Clear();

            var actionData = new UnitMove_GameActionData
            {
                playerId = this.currentPlayerTurn.id,
                position = command.position
            };

            actionDataList.Add(actionData);

            (this.currentPlayerTurn as Player).SetPosition(command.position);
        }

        void ProcessAttackCommand(AttackGameCommand command)
        {
            (this.currentPlayerTurn as Player).hasAttacked = true;
            actionDataList.Clear();

            // A hit needs the opponent's position to equal targetCell exactly, and it applies 1
            // damage.
            if (true == (this.playerManager.items[MagicNumbers.GetOpponentPlayerId(this.currentPlayerTurn.id)] as Player).position.Equals(command.targetCell))
            {
                (this.playerManager.items[MagicNumbers.GetOpponentPlayerId(this.currentPlayerTurn.id)] as Player).ApplyDamage(1);

                var attackAction = new UnitAttack_GameActionData
                {
                    playerId = this.currentPlayerTurn.id,
                    targetCell = command.targetCell,
                    fromCell = (this.currentPlayerTurn as Player).position,
                    damage = true
                };

                actionDataList.Add(attackAction);
            }
            else
            {
                var attackAction = new UnitAttack_GameActionData
                {
                    playerId = this.currentPlayerTurn.id,
                    targetCell = command.targetCell,
                    fromCell = (this.currentPlayerTurn as Player).position,
                    damage = false
                };

                actionDataList.Add(attackAction);
            }
        }

        void ProcessSurrenderCommand(SurrenderGameCommand command)
        {
            // The winner is the sender's opponent. The base check has already ensured the sender
            // is the current player.
            var result = new GameResult
            {
                winnerPlayerId = MagicNumbers.GetOpponentPlayerId(command.playerId)
            };
            this.battleResult = result;

            // The round-finished event is raised before battle-finished, and Finish requires the
            // battleResult set just above.
            FinishCurrentRound();
            Finish();
        }

        public override void Dispose()
        {
            // Base teardown runs first, then the action list is dropped.
            base.Dispose();
            actionDataList = null;
        }
    }
}
