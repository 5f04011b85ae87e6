/*
 * Turns the local player's mouse input into game commands during their turn. Initialize adds the
 * turn-planning and pocket-unit helper components and leaves the object inactive. Enabling the
 * object wires the battle screen buttons, offers pocket placement and auto-selects a unit, and
 * disabling it undoes all of that. While it is active, a left click selects or deselects one of
 * the player's own units or plans a move or attack for the selected unit. Every resulting command
 * is sent through GameVisualization.SendPlayerTurn.
 */
using System;
using System.Collections.Generic;
using ClientFramework;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.HexLib;
using GameVis.Heroes.Map;
using GameVis.Heroes.UI;
using GameVis.Heroes.Units;
using Games.Heroes.Core;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Commands;
using UnityEngine;

namespace GameVis.Heroes.Controls
{
	public class AppPlayerController : PumpBehaviour
	{
		public GameVisualization gameVisualization { get; private set; }
		public PlayerView player { get; private set; }
		public bool IsActive { get; private set; }
		/// <summary>
		/// Null when nothing is selected. SelectUnit keeps this field and pathMap in step with each
		/// other.
		/// </summary>
		public UnitView selectedUnit;
		/// <summary>
		/// Computed from the selected unit's position when it is selected, and cleared together
		/// with the selection.
		/// </summary>
		public PathMap pathMap { get; private set; }
		public PocketUnitController pocketUnitController;
		private TurnPlanningView _turnPlanningView;

		public void Initialize(GameVisualization gameVisualization)
		{
			this.gameVisualization = gameVisualization;
			// Starting inactive keeps the input handling and button wiring off until the object is
			// enabled.
			gameObject.SetActive(false);

			_turnPlanningView = gameObject.AddComponent<TurnPlanningView>();
			_turnPlanningView.Init(this);
			
			pocketUnitController = gameObject.AddComponent<PocketUnitController>();
			pocketUnitController.Init(this);
		}

		public void InitPlayer(PlayerView player)
		{
			this.player = player;
			// The pocket panel is filled from the player's pocket units, and PlaceUnitAction later
			// removes items from it as units are placed.
			gameVisualization.battleScreen.pocketUnitsPanel.InitItems(player.pocketUnits, gameVisualization.staticData);
		}

		protected override void OnEnable()
		{
			Debug.Log("OnEnable");
			if (gameVisualization == null)
				return; // Not initialized
			// IsActive records that the listeners below were added, so OnDisable removes only what
			// was actually wired.
			IsActive = true;
			gameVisualization.battleScreen.endTurnButton.onClick.AddListener(OnEndTurnButtonClick);
			gameVisualization.battleScreen.unitDefendButton.onClick.AddListener(OnUnitDefendButtonClick);
			gameVisualization.battleScreen.playerControlsPanel.SetActive(true);

			gameVisualization.battleScreen.surrenderButton.onClick.AddListener(OnSurrenderButtonClick);
			gameVisualization.battleScreen.surrenderButton.gameObject.SetActive(true);

			pocketUnitController.onDragComplete += OnPocketUnitDragged;

			Debug.Log("placeQuote=" + player.placeQuote);
			// Pocket dragging is offered only while the player has placements left in their quota,
			// which PlaceUnitAction decrements.
			if (player.placeQuote > 0)
				pocketUnitController.Activate();

			// Auto-selects the first of the player's own units, in the manager's enumeration
			// order, that has not yet acted this turn. If every unit has acted, nothing is
			// selected.
			foreach (KeyValuePair<int, UnitView> kv in gameVisualization.unitViewManager.items)
			{
				if (kv.Value.playerId == player.id && !kv.Value.hasTurned)
				{
					SelectUnit(kv.Value);
					return;
				}
			}
		}

		protected override void OnDisable()
		{
			Debug.Log("OnDisable");
			if (gameVisualization == null)
				return; // Not initialized
			if (!IsActive)
				return;
			IsActive = false;
			
			// Clearing the selection first hides the unit panels and resets the map highlights
			// before the controls are unwired.
			SelectUnit(null);
			gameVisualization.battleScreen.endTurnButton.onClick.RemoveListener(OnEndTurnButtonClick);
			gameVisualization.battleScreen.unitDefendButton.onClick.RemoveListener(OnUnitDefendButtonClick);
			gameVisualization.battleScreen.playerControlsPanel.SetActive(false);
			gameVisualization.battleScreen.surrenderButton.onClick.RemoveListener(OnSurrenderButtonClick);
			gameVisualization.battleScreen.surrenderButton.gameObject.SetActive(false);
			pocketUnitController.onDragComplete -= OnPocketUnitDragged;
			pocketUnitController.Deactivate();
		}
		
		protected override void Update()
		{
			// Clicks are handled on left mouse button release, and only when the pointer is over a
			// board cell.
			if (Input.GetMouseButtonUp(0))
			{
				CellView cellView = gameVisualization.battleScreen.GetCellUnderMouse();
				if (cellView != null)
					OnCellClick(cellView.GetCellPoint());
			}
		}
		
		private void OnCellClick(CellPoint cellPoint)
		{
			if (pocketUnitController.isDragging)
				return;
			
			UnitView cellUnitView = gameVisualization.unitViewManager.GetUnitViewAt(cellPoint);

			// Clicks on the player's own units only change the selection. A unit that is not
			// selected and has not acted becomes selected, clicking the selected unit deselects
			// it, and clicking a unit that has already acted does nothing.
			if (cellUnitView != null && cellUnitView.playerId == player.id)
			{
				// Allied unit click
				if (selectedUnit != cellUnitView && !cellUnitView.hasTurned)
					SelectUnit(cellUnitView);
				else if (selectedUnit == cellUnitView)
					SelectUnit(null);
				return;
			}

			if (selectedUnit == null)
				return;

			// Any other cell is a move or attack target for the selected unit. A null plan means
			// the click was on the unit's own cell or on an unreachable cell, and nothing is sent.
			UnitTurnGameCommand playerTurnCommand = TryPlanTurn(selectedUnit, cellPoint);
			if (playerTurnCommand == null)
				return;

			gameVisualization.SendPlayerTurn(playerTurnCommand);
		}

		public UnitTurnGameCommand TryPlanTurn(UnitView unit, CellPoint targetPoint)
		{
			Debug.Log("AppPlayerController.TryPlanTurn " + targetPoint);
			
			if (targetPoint == selectedUnit.position.ToCellPoint())
				return null;

			// Select move target or attack target
			PathCell targetCell = (PathCell) pathMap.GetCell(targetPoint);
			
			// Try attack unit, if exists
			int enemyUnitId = 0;
			PathCell targetAttackCell = null;
			// When called from OnCellClick, an occupied target cell can only hold an enemy,
			// because clicks on the player's own units return earlier.
			UnitView visEnemyUnit = gameVisualization.unitViewManager.GetUnitViewAt(targetPoint);
			if(visEnemyUnit != null) 
			{
				enemyUnitId = visEnemyUnit.unitId;
				targetAttackCell = targetCell;
				Debug.Log("enemyUnitId=" + enemyUnitId);
				// The unit must keep enough action points for the attack, so fewer cells are
				// available for moving. For example, actionPoints 5, attackCost 1 and moveCost 2
				// give floor(4 / 2) = 2 cells. The destination is then replaced by the cell that
				// HexUtils.FindNearestAvailableCell returns for the target point, that move budget
				// and the attack range.
				int maxMovesWithAttack = (int) Math.Floor((float)(selectedUnit.type.actionPoints - selectedUnit.type.attackCost) / selectedUnit.type.moveCost);
				targetCell = HexUtils.FindNearestAvailableCell(pathMap, targetPoint, maxMovesWithAttack, selectedUnit.type.attackRange);
				if (targetCell == null)
					return null; // unreachable target
			}
			
			if (targetCell.distance < 0)
				return null; // unreachable target

			// A null path for a cell with a non-negative distance is treated as an error, not as
			// an unreachable target.
			var path = pathMap.FindPath(targetCell.GetCellPoint());
			if(path == null)
				throw new Exception();

			// For an attack, the last path entry is turned to face the target cell, and
			// UnitMoveAction rotates the unit to each entry's direction as it walks.
			if (targetAttackCell != null)
			{
				// Add final direction
				path[path.Count - 1].direction = HexUtils.GetDirectionToPoint(path[path.Count - 1].ToCellPoint(), targetAttackCell.GetCellPoint());
			}

			// targetUnitId stays 0 when no unit occupied the clicked cell.
			return new UnitTurnGameCommand
			{
				playerId = player.id,
				unitId = selectedUnit.unitId,
				path = path,
				targetUnitId = enemyUnitId
			};
		}

		public void EndTurn()
		{
			EndTurnGameCommand playerTurnCommand = new EndTurnGameCommand() {playerId = player.id};
			gameVisualization.SendPlayerTurn(playerTurnCommand);
		}
		
		private void OnEndTurnButtonClick()
		{
			EndTurn();
		}
		
		private void OnUnitDefendButtonClick()
		{
			// Defending needs a selected unit; without one the button does nothing.
			if (selectedUnit == null)
				return;

			UnitDefendGameCommand playerTurnCommand = new UnitDefendGameCommand() {playerId = player.id, unitId = selectedUnit.unitId};
			gameVisualization.SendPlayerTurn(playerTurnCommand);
		}
		
		private void OnSurrenderButtonClick()
		{
			SurrenderGameCommand playerTurnCommand = new SurrenderGameCommand() {playerId = player.id};
			gameVisualization.SendPlayerTurn(playerTurnCommand);
		}

		// Unit

		private void SelectUnit(UnitView unit)
		{
			// Passing null clears the selection, its panels, the selection marker and the path
			// map, and resets the map highlights.
			if (unit == null)
			{
				gameVisualization.battleScreen.unitInfoPanel.gameObject.SetActive(false);
				gameVisualization.battleScreen.playerControlsPanel.SetActive(false);
				gameVisualization.selectionIndicatorGO.SetActive(false);
				gameVisualization.mapView.SetDefaultHighlightMode();
				selectedUnit = null;
				pathMap = null;
				return;
			}

			selectedUnit = unit;
			gameVisualization.battleScreen.unitInfoPanel.UpdateInfo(selectedUnit);
			gameVisualization.battleScreen.unitInfoPanel.gameObject.SetActive(true);
			gameVisualization.battleScreen.playerControlsPanel.SetActive(true);
			gameVisualization.selectionIndicatorGO.SetActive(true);
			gameVisualization.selectionIndicatorGO.transform.position = selectedUnit.transform.position;

			// The move range uses the full action points, while the attack reach uses the budget
			// left after paying the attack cost. For example, actionPoints 5, moveCost 2,
			// attackCost 1 and attackRange 1 give maxMoves 2, maxMovesWithAttack 2 and
			// maxEnemyDistance 3.
			int maxMoves = (int) Math.Floor((float) selectedUnit.type.actionPoints / selectedUnit.type.moveCost);
			int maxMovesWithAttack = (int) Math.Floor((float) (selectedUnit.type.actionPoints - selectedUnit.type.attackCost) / selectedUnit.type.moveCost);
			int maxEnemyDistance = maxMovesWithAttack + selectedUnit.type.attackRange;
			
			Debug.Log("maxMoves=" + maxMoves + " maxMovesWithAttack=" + maxMovesWithAttack + " maxEnemyDistance="+maxEnemyDistance);
			
			// The path map is computed once per selection with the full move budget, and
			// TryPlanTurn reuses it for each click until the selection changes.
			pathMap = HexUtils.CalculatePathMap(selectedUnit.position, maxMoves, gameVisualization.mapView);
			gameVisualization.mapView.SetAllyUnitTurnHighlightMode(selectedUnit.unitId, pathMap, maxMovesWithAttack, selectedUnit.type.attackRange);
		}

		// Pocket units

		private void OnPocketUnitDragged(PocketUnitItem pocketUnit)
		{
			CellView cellView = gameVisualization.battleScreen.GetCellUnderMouse();
			if (cellView == null)
				return;

			UnitView visUnit = gameVisualization.unitViewManager.GetUnitViewAt(cellView.GetCellPoint());
			
			// A pocket unit can only be dropped on an empty cell.
			if (visUnit != null)
				return;

			// Each side may only place units on one fixed column: x 0 for the left player and x 7
			// for the right player.
			if (player.id == MagicNumbers.leftPlayerId && cellView.x != 0 || player.id == MagicNumbers.rightPlayerId && cellView.x != 7)
				return;

			// New units face E for the left player and W for any other player.
			HexPositionData unitPosition = new HexPositionData(cellView.GetCellPoint(), player.id == MagicNumbers.leftPlayerId ? HexDirection.E : HexDirection.W);
			PlaceUnitGameCommand playerTurnCommand = new PlaceUnitGameCommand
			{
				playerId = player.id, 
				pocketUnitId = pocketUnit.pocketUnitId, 
				position = unitPosition
			};
			Debug.Log(DateTime.Now + " PlaceUnitGameCommand " + pocketUnit.pocketUnitId);
			// Nothing is placed locally here; only the command is sent.
			gameVisualization.SendPlayerTurn(playerTurnCommand);
		}

		public override void Dispose()
		{
			if (isDisposed)
				return;
			// The helper components are disposed only if Initialize created them.
			if (_turnPlanningView != null)
			{
				_turnPlanningView.Dispose();
				_turnPlanningView = null;
			}
			selectedUnit = null;
			if (pocketUnitController != null)
			{
				pocketUnitController.Dispose();
				pocketUnitController = null;
			}
			gameVisualization = null;
			player = null;
			pathMap = null;
			base.Dispose();
		}
	}
}
