/*
 * Picks and queues exactly one command each time the simulation announces the start of this
 * controller's player's turn. The constructor subscribes it to every event, and it keeps only the
 * PlayerTurnStartedGameEvent for its own player. MakeTurn then tries these in order: place a
 * pocket unit on the player's edge column, end the turn when no unit can act, attack the first
 * reachable enemy, move to a random reachable cell, or defend when no cell is reachable. Dispose
 * must be called to unsubscribe, because the messenger keeps the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Common;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Framework.GameCore.HexLib;
using Games.Heroes.Core;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Commands;
using Games.Heroes.Sim;

namespace Games.Heroes.AI
{
	public class AIPlayerController
	{
		public int playerId { get; private set; }

		private GameSimulation _gameSimulation;

		public AIPlayerController(int playerId, GameSimulation gameSimulation)
		{
			this.playerId = playerId;
			_gameSimulation = gameSimulation;
			_gameSimulation.eventMessenger.AddAnyEventListener(OnGameEvent);
		}

		private void OnGameEvent(IEvent gameEvent)
		{
			if (gameEvent is PlayerTurnStartedGameEvent)
			{
				HandlePlayerTurnStartedEvent(gameEvent as PlayerTurnStartedGameEvent);
			}
		}

		private void HandlePlayerTurnStartedEvent(PlayerTurnStartedGameEvent gameEvent)
		{
			// Turn-start events for the other player also arrive here, because the listener
			// receives every event.
			if (gameEvent.playerId != playerId)
				return;

			MakeTurn();
		}

		private void MakeTurn()
		{
			DebugUtils.Log("AI MakeTurn " + playerId + " " + _gameSimulation.currentPlayerTurn.id);
			var player = _gameSimulation.currentPlayerTurn as Player;

			var rnd = new Random();
			// Placement comes first: while the player still has placement quota and pocket units,
			// a turn only places a unit.
			if (player.placeQuote > 0 && player.pocketUnits.Count > 0)
			{
				var pocketUnit = player.pocketUnits.Values.First();

				var availablePositions = new List<HexPositionData>();
				// The left player deploys in column 0 facing E, and the other player deploys in
				// column 7 facing W. Every row of that column that is still free is a candidate.
				var column = player.id == MagicNumbers.leftPlayerId ? 0 : 7;
				var dir = player.id == MagicNumbers.leftPlayerId ? HexDirection.E : HexDirection.W;

				for (var i = 0; i < MagicNumbers.cellZCount; ++i)
				{
					var unit = _gameSimulation.unitManager.GetUnitAt(new CellPoint(column, i));
					if (unit != null) continue;
					availablePositions.Add(new HexPositionData(column, i, dir));
				}
				// If every row is occupied, nothing is placed and control falls through to the
				// unit logic below.
				if (availablePositions.Count > 0)
				{
					var pos = availablePositions[rnd.Next(availablePositions.Count)];

					var cmd = new PlaceUnitGameCommand
					{
						roomId = _gameSimulation.battleId,
						playerId = playerId,
						pocketUnitId = pocketUnit.id,
						position = pos,
					};

					_gameSimulation.AddGameCommand(cmd);

					return;
				}
			}

			// Takes the first living unit that has not turned yet, in the dictionary's enumeration
			// order. If there is none, the turn ends.
			Unit myUnitToTurn = null;
			foreach (var unit in player.units.Values)
			{
				if (unit.hasTurned || unit.isDead)
					continue;

				myUnitToTurn = unit;
				break;
			}

			if (myUnitToTurn == null)
			{
				var cmd = new EndTurnGameCommand
				{
					roomId = _gameSimulation.battleId,
					playerId = playerId,
				};

				_gameSimulation.AddGameCommand(cmd);

				return;
			}

			var pathMap = HexUtils.CalculatePathMap(myUnitToTurn.position, myUnitToTurn.unitType.attackRange, _gameSimulation.map);

			List<HexPositionData> path;

			// Computes the move budget left after reserving one attack as floor((actionPoints -
			// attackCost) / moveCost). For example, 9 action points, attack cost 4 and move cost 2
			// give floor(2.5) = 2 cells.
			var movePoints = (int)Math.Floor((double)(myUnitToTurn.unitType.actionPoints - myUnitToTurn.unitType.attackCost) / myUnitToTurn.unitType.moveCost);

			// Candidates are all occupied cells within that budget, including the unit's own cell.
			// The unit itself, allies and dead units are skipped below.
			var unitCells = GetUnitsInRadius(pathMap, myUnitToTurn.position.ToCellPoint(), movePoints);

			foreach (var cell in unitCells)
			{
				var unitToAttack = _gameSimulation.unitManager.units[cell.unitId];

				if (unitToAttack.isDead)
					continue;

				if (unitToAttack.playerId == playerId)
				{
					continue;
				}

				// Looks for a cell within the move budget that is also within attack range of the
				// target. A null result means this target is out of reach, so the next one is
				// tried.
				var targetCell = HexUtils.FindNearestAvailableCell(pathMap, cell.GetCellPoint(), movePoints, myUnitToTurn.unitType.attackRange);
				if (targetCell == null)
				{
					continue;
				}

				if (targetCell.GetCellPoint() == cell.GetCellPoint())
				{
					throw new Exception();
				}

				path = pathMap.FindPath(targetCell.GetCellPoint());

				if (path == null)
				{
					throw new Exception();
				}

				// Turns the last path step to face the target so the attack comes from the right
				// direction.
				path[path.Count - 1].direction = HexUtils.GetDirectionToPoint(path[path.Count - 1].ToCellPoint(), cell.GetCellPoint());

				// Only the first reachable enemy is attacked, because the method returns right
				// after queuing this command.
				var moveCmd = new UnitTurnGameCommand
				{
					roomId = _gameSimulation.battleId,
					playerId = player.id,
					unitId = myUnitToTurn.id,
					path = path,
					targetUnitId = unitToAttack.id,
				};

				_gameSimulation.AddGameCommand(moveCmd);

				return;
			}

			// Move
			var availableCells = pathMap.GetAvailableCells();
			var availableCellCount = availableCells.Count();

			// With no reachable cell, the unit defends instead of moving.
			if (availableCellCount == 0)
			{
				var cmd = new UnitDefendGameCommand
				{
					roomId = _gameSimulation.battleId,
					playerId = playerId,
					unitId = myUnitToTurn.id,
				};
				
				_gameSimulation.AddGameCommand(cmd);
				return ;
			}

			// The move target is chosen uniformly among the available cells. The move-only command
			// leaves targetUnitId at 0.
			var targetCellInd = rnd.Next(availableCellCount);

			var targetPoint = availableCells.ElementAt(targetCellInd).GetCellPoint();

			path = pathMap.FindPath(targetPoint);

			var moveOnlyCmd = new UnitTurnGameCommand
			{
				roomId = _gameSimulation.battleId,
				playerId = playerId,
				unitId = myUnitToTurn.id,
				path = path,
			};

			_gameSimulation.AddGameCommand(moveOnlyCmd);
		}

		/// <summary>
		/// Scans every non-null cell of the map whose unitId is above 0 and whose hex distance from
		/// cellPoint is at most radius.
		/// </summary>
		public List<Cell> GetUnitsInRadius(PathMap pathMap, CellPoint cellPoint, int radius)
		{
		    return _gameSimulation.map.cells.Where(o => o != null && 
                            o.unitId > 0 && 
                            HexUtils.Distance(cellPoint, o.GetCellPoint()) <= radius)
                    .ToList();
		}

        public void Dispose()
        {
            // Detaches from the messenger so no further turns are played. The controller cannot be
            // reused afterwards, because its simulation reference is cleared.
            _gameSimulation.eventMessenger.RemoveAnyEventListener(OnGameEvent);
            _gameSimulation = null;
        }
	}
}
