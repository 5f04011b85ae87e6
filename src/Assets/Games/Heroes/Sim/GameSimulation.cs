/*
 * Runs one two-player battle on the hex map. Initialize builds the players and the result record
 * from a battle description, ProcessGameCommand validates and applies the current player's
 * commands, and Update ends turns that run past the time limit. Every accepted turn command
 * collects GameActionData into actionDataList and raises an event, which the event builder turns
 * into a turn result from that list; the simulation then advances with NextStep. The map and each
 * player listen on the simulation's event messenger for unit events. The battle ends when a side
 * is defeated, surrenders or times out too often.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Common;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.HexLib;
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;
using Games.Common.Sim;
using Games.Heroes.AI;
using Games.Heroes.Core;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Actions;
using Games.Heroes.Core.Data.Commands;
using Games.Heroes.Core.Data.Static;

namespace Games.Heroes.Sim
{
    public class GameSimulation : TurnBasedGameSimulationBase
    {
        /// <summary>
        /// Unit-type table passed in at construction and released on Dispose.
        /// </summary>
        public StaticGameData staticData;
        /// <summary>
        /// This battle's own copy of the description's rules, made in Initialize. Update reads
        /// turnTimeLimit from it.
        /// </summary>
        public BattleRules rules;

        public Map map;
        public UnitManager unitManager;
        /// <summary>
        /// Controllers for players whose description type is AI. They are created in Initialize and
        /// disposed with the simulation.
        /// </summary>
        private List<AIPlayerController> _aiPlayerControllers = new List<AIPlayerController>();
        
        public GameSimulation(string battleId, StaticGameData staticGameData) : base(battleId)
        {
            staticData = staticGameData;

            // The map subscribes to the event messenger in its constructor, so the messenger must
            // already exist once base(battleId) has run.
            map = new Map(this);
            unitManager = new UnitManager(this);
        }

        protected override TurnBasedGameEventBuilderBase CreateEventBuilder()
        {
            return new GameEventBuilder(this);
        }

        public override void Initialize(BattleDescriptionBase battleDescription)
        {
            base.Initialize(battleDescription);

            // Cloned so that later changes to the description's rules do not alter this battle.
            rules = (BattleRules) battleDescription.rules.MakeClone();
            
            // The rest of the code picks winners by flipping between ids 1 and 2, so exactly two
            // players are required.
            if (battleDescription.players.Count != 2)
            {
                throw new Exception("players: "+battleDescription.players.Count);
            }

            var result = new GameResult();

            battleResult = result;
            result.playerStats = new Dictionary<int, PlayerBattleStatisticData>();

            // Ids are handed out as 1 then 2 in the enumeration order of players.Values, so the
            // first description enumerated becomes the left player.
            int playerId = MagicNumbers.leftPlayerId;
            foreach (var playerDescription in battleDescription.players.Values)
            {
                if (playerId > MagicNumbers.rightPlayerId)
                {
                    throw new Exception();
                }
                
                Player player = new Player(playerId, this);
                player.userId = playerDescription.userId;
                player.userName = playerDescription.userName;

                // Each pocket unit is copied into the player's hand, keyed by its own id, and two
                // pocket units with the same id make Add throw. The cast requires every
                // description to be this game's PlayerDescription.
                foreach (PocketUnit pocketUnit in ((PlayerDescription)playerDescription).pocketUnits)
                {
                    player.pocketUnits.Add(pocketUnit.id, pocketUnit.MakeClone());
                }

                playerManager.items.Add(player.id, player);

                // Statistics start at zero for each player and grow with every attack.
                result.playerStats[playerId] = new PlayerBattleStatisticData{ id = playerId };
                

                if (playerDescription.type == PlayerType.AI)
                {
                    AIPlayerController aiPlayerController = new AIPlayerController(playerId, this);
                    _aiPlayerControllers.Add(aiPlayerController);
                }

                playerId++;
            }
            
        }

        /// <summary>
        /// Builds a detached snapshot of the battle. Rules and pocket units are cloned, and units
        /// are exported through CreateData. currentPlayerTurn is reported as 0 when no player holds
        /// the turn, and the turn start is given as DateTime ticks.
        /// </summary>
        public override GameDataBase GetGameData()
        {
            var result = new GameData
            {
                id = battleId,
                state = state,
                roundNum = roundNum,

                currentPlayerTurn = currentPlayerTurn != null ? currentPlayerTurn.id : 0,
                turnStartTime = _turnStartTime.Ticks,

                rules = (BattleRules) rules.MakeClone()
            };
            result.playerList = new Dictionary<int, PlayerData>();
            foreach (Player player in playerManager.items.Values)
            {
                PlayerData playerData = new PlayerData
                {
                    id = player.id,
                    userId = player.userId,
                    userName = player.userName,
                    
                    unitIdList = player.units.Keys.ToList(),

                    placeQuote = player.placeQuote
                };
                playerData.pocketUnits = new List<PocketUnit>();
                foreach (var pair in player.pocketUnits)
                {
                    playerData.pocketUnits.Add(pair.Value.MakeClone());
                }
                
                result.playerList.Add(playerData.id, playerData);
            }

            result.units = new Dictionary<int, UnitData>();
            foreach (var pair in unitManager.units)
            {
                Unit unit = pair.Value;
                UnitData unitData = unit.CreateData();
                result.units.Add(unitData.id, unitData);
            }
            
            return result;
        }

        public override void Update()
        {
            base.Update();
            
            DateTime now = DateTime.Now;

            // Timeouts are checked only while the battle is waiting for commands, and a
            // turnTimeLimit of zero or below turns them off.
            if (state == GameState.WaitCommands)
            {
                if (rules.turnTimeLimit > 0)
                {
                    // Example: with turnTimeLimit 30, the first Update 30 or more seconds after
                    // _turnStartTime ends the turn as if the player had sent EndTurn.
                    if ((now - _turnStartTime).TotalSeconds >= rules.turnTimeLimit)
                    {
                        // timeout for current player
                        Player player = (Player) currentPlayerTurn;
                        player.endTurn = true;
                        // Only a place, move or defend command clears this counter; EndTurn does
                        // not. With maxTimeoutSkipTurns at 3, the third timeout with none of those
                        // commands in between loses the battle for this player.
                        player.timeoutSkippedTurns++;

                        if (player.timeoutSkippedTurns >= MagicNumbers.maxTimeoutSkipTurns)
                        {
                            int winnerId = (currentPlayerTurn.id == MagicNumbers.leftPlayerId)
                                ? MagicNumbers.rightPlayerId
                                : MagicNumbers.leftPlayerId;

                            GameResult result = (GameResult) battleResult;
                            result.winnerPlayerId = winnerId;
                            Finish();
                            return;
                        }

                        // Same event and step as an explicit EndTurn command.
                        eventMessenger.Raise(_eventBuilder.CreatePlayerRoundFinishedEvent());
                        NextStep();
                    }
                }
            }
        }

        #region on turn actions methods
    
        protected override void StartNewRound()
        {
            // Cleared before the base starts the round, so the flag reflects only commands issued
            // during this round.
            _haveMoves = false;
            base.StartNewRound();
        }

        protected override void FinishCurrentRound()
        {
            if (!_haveMoves)
            {
                _roundsWithoutMoves++;
            }
            else
            {
                _roundsWithoutMoves = 0;
            }

            // Eleven rounds in a row without a place, move or defend command make this throw.
            // EndTurn and timeouts never set _haveMoves, so rounds that contain only those also
            // count toward the total.
            if (_roundsWithoutMoves > 10)
            {
                throw new System.Exception("No moves for a long time. Probably all players are dead or too stupid to make turns");
            }
            
            base.FinishCurrentRound();
        }

        /// <summary>
        /// The left player is tested first, so if both sides are defeated at once, the right player
        /// is recorded as the winner.
        /// </summary>
        protected override bool CheckForEndBattle()
        {
            if (playerManager.items[MagicNumbers.leftPlayerId].IsDefeated())
            {
                GameResult result = (GameResult) battleResult;
                result.winnerPlayerId = MagicNumbers.rightPlayerId;
                Finish();
                return true;
            }
            
            if (playerManager.items[MagicNumbers.rightPlayerId].IsDefeated())
            {
                GameResult result = (GameResult) battleResult;
                result.winnerPlayerId = MagicNumbers.leftPlayerId;
                Finish();
                return true;
            }

            return false;
        }

        protected override void ProcessGameCommand(GameCommandBase command)
        {
            base.ProcessGameCommand(command);


            // A fresh list is made for each command. The turn-finished event built below reads
            // this list, so it must be filled before that event is raised.
            actionDataList = new List<GameActionData>();
            Player player = currentPlayerTurn as Player;
            
            if (command.type == (byte) GameCommandType.PlaceUnit)
            {
                PlaceUnitGameCommand placeUnit = command as PlaceUnitGameCommand;
                DebugUtils.Log("ProcessGameCommand PlaceUnit "+placeUnit.pocketUnitId, DebugType.Default);

                // The pocket unit must still be in the player's hand, and at least one placement
                // must remain this round. placeQuote is refilled to placeQuotePerRound when a
                // round finishes.
                if (!player.pocketUnits.ContainsKey(placeUnit.pocketUnitId))
                {
                    throw new Exception();
                }
                if (player.placeQuote < 1)
                {
                    throw new Exception();
                }

                PocketUnit pocketUnit = player.pocketUnits[placeUnit.pocketUnitId];
                // The pocket unit leaves the hand for good, so the same id cannot be placed twice.
                player.pocketUnits.Remove(placeUnit.pocketUnitId);

                player.placeQuote--;

                Unit unit = unitManager.CreateUnit(pocketUnit.unitTypeId, placeUnit.playerId, placeUnit.position);

                PlaceUnit_GameActionData placeUnitAction = new PlaceUnit_GameActionData
                {
                    unitId = unit.id,
                    unitData = unit.CreateData(),
                    pocketUnitId = pocketUnit.id
                };
                actionDataList.Add(placeUnitAction);
                
                player.timeoutSkippedTurns = 0;
                _haveMoves = true;
                
                // Raised before NextStep, so the builder still sees this player as
                // currentPlayerTurn and reads this command's actions.
                eventMessenger.Raise(_eventBuilder.CreatePlayerTurnFinishedEvent());
                NextStep();
            }

            else if (command.type == (byte) GameCommandType.UnitTurn)
            {
                UnitTurnGameCommand unitTurn = command as UnitTurnGameCommand;
                Unit unit = unitManager.units[unitTurn.unitId];
                // Only the current player's living units may act.
                if (unit == null || unit.isDead || unit.playerId != player.id)
                {
                    throw new Exception();
                }

                // The path starts where the unit stands and steps to neighbouring cells with no living unit,
                // as many as the action points pay for (the attack cost kept back); the target is a living enemy in range.
                int actionPoints = unitTurn.targetUnitId != 0 ? unit.unitType.actionPoints - unit.unitType.attackCost : unit.unitType.actionPoints;
                // Example: with actionPoints 6, attackCost 2 and moveCost 2, an attacking unit may
                // take floor(4 / 2) = 2 steps, a path of up to 3 positions, and a non-attacking
                // unit floor(6 / 2) = 3 steps. path[0] must be the unit's own cell.
                if (unitTurn.path[0].ToCellPoint() != unit.position.ToCellPoint() || unitTurn.path.Count - 1 > Math.Floor((double) actionPoints / unit.unitType.moveCost))
                {
                    throw new Exception();
                }
                for (int i = 1; i < unitTurn.path.Count; i++)
                {
                    Cell cell = (Cell) map.GetCell(unitTurn.path[i].ToCellPoint());
                    // Each step must land on the map one hex from the previous position, on a cell
                    // that is empty or held by a dead unit.
                    if (cell == null || HexUtils.Distance(unitTurn.path[i - 1].ToCellPoint(), cell.GetCellPoint()) != 1 || !cell.isFree && !unitManager.units[cell.unitId].isDead)
                    {
                        throw new Exception();
                    }
                }
                Unit targetUnit = unitTurn.targetUnitId != 0 ? unitManager.units[unitTurn.targetUnitId] : null;
                // Range is measured from the last path position, where the unit ends up, not from
                // where it started. A target that is already dead or belongs to the same player is
                // refused.
                if (targetUnit != null && (targetUnit.isDead || targetUnit.playerId == unit.playerId
                    || HexUtils.Distance(unitTurn.path[unitTurn.path.Count - 1].ToCellPoint(), targetUnit.position.ToCellPoint()) > unit.unitType.attackRange))
                {
                    throw new Exception();
                }

                // The unit moves only after every check above has passed, so a refused command
                // leaves it where it was.
                unit.Move(unitTurn.path[unitTurn.path.Count-1]);

                UnitMove_GameActionData moveAction = new UnitMove_GameActionData
                {
                    unitId = unit.id
                };
                // The path is cloned so that the action record does not share position objects
                // with the command.
                moveAction.path = new List<HexPositionData>(unitTurn.path.Count);
                foreach (HexPositionData hexPositionData in unitTurn.path)
                {
                    moveAction.path.Add(hexPositionData.MakeClone());
                }
                actionDataList.Add(moveAction);

                if (unitTurn.targetUnitId != 0)
                {
                    // The same damage value goes to the target, to both players' statistics and to
                    // the attack action.
                    float damage = unit.damagePower;

                    targetUnit.Damage(damage);

                    GameResult result = (GameResult) battleResult;
                    result.playerStats[targetUnit.playerId].damageReceived += damage;
                    result.playerStats[unit.playerId].damageCaused += damage;

                    UnitAttack_GameActionData attackAction = new UnitAttack_GameActionData
                    {
                        unitId = unit.id,
                        targetUnitId = targetUnit.id,
                        damage = damage,
                    };
                    actionDataList.Add(attackAction);

                    // A die action follows the attack in the list only when this hit left the
                    // target dead.
                    if (targetUnit.isDead)
                    {
                        UnitDie_GameActionData unitDieAction = new UnitDie_GameActionData
                        {
                            unitId = targetUnit.id
                        };
                        actionDataList.Add(unitDieAction);
                    }

                }

                player.timeoutSkippedTurns = 0;
                _haveMoves = true;
                
                eventMessenger.Raise(_eventBuilder.CreatePlayerTurnFinishedEvent());
                NextStep();
            }

            else if (command.type == (byte) GameCommandType.UnitDefend)
            {
                UnitDefendGameCommand unitDefendCommand = command as UnitDefendGameCommand;
                Unit unit = unitManager.units[unitDefendCommand.unitId];
                if (unit == null || unit.isDead)
                {
                    throw new Exception();
                }

                unit.Defend();

                UnitDefend_GameActionData actionData = new UnitDefend_GameActionData
                {
                    unitId = unit.id
                };
                actionDataList.Add(actionData);
                
                player.timeoutSkippedTurns = 0;
                _haveMoves = true;
                
                eventMessenger.Raise(_eventBuilder.CreatePlayerTurnFinishedEvent());
                NextStep();
            }
            
            else if (command.type == (byte) GameCommandType.EndTurn)
            {
                // endTurn makes CanTurn false for the rest of the round. No actions are recorded,
                // and a round-finished event is raised instead of a turn-finished one.
                player.endTurn = true;
                
                eventMessenger.Raise(_eventBuilder.CreatePlayerRoundFinishedEvent());
                NextStep();
            }
            
            else if (command.type == (byte) GameCommandType.Surrender)
            {
                player.endTurn = true;
                
                // Surrender ends the battle at once with the other player as winner, and no
                // NextStep follows.
                int winnerId = (currentPlayerTurn.id == MagicNumbers.leftPlayerId) ? MagicNumbers.rightPlayerId : MagicNumbers.leftPlayerId;
                
                GameResult result = (GameResult) battleResult;
                result.winnerPlayerId = winnerId;
                Finish();
            }
            
            else
            {
                throw new InvalidOperationException("Unknown command " + command.type);
            }
        }
        #endregion

        //=====================================================================
        //--- IDisposable ---

        public override void Dispose()
        {
            // Repeated calls return at once.
            if (isDisposed)
            {
                return;
            }

            // AI controllers are disposed first, then the unit manager, and the base last.
            foreach (AIPlayerController aiPlayerController in _aiPlayerControllers)
            {
                aiPlayerController.Dispose();
            }
            _aiPlayerControllers.Clear();

            if (unitManager != null)
            {
                unitManager.Dispose();
                unitManager = null;
            }

            staticData = null;

            base.Dispose();
        }
        //=====================================================================

        private bool _haveMoves;
        /// <summary>
        /// _haveMoves is set by place, move and defend commands in the current round, and
        /// _roundsWithoutMoves counts consecutive rounds that had none.
        /// </summary>
        private int _roundsWithoutMoves;
        /// <summary>
        /// Actions of the command being processed. The list is replaced at the start of each
        /// ProcessGameCommand and read by GameEventBuilder.
        /// </summary>
        public List<GameActionData> actionDataList;
    }
    
}
