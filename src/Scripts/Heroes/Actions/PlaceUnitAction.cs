/*
 * Visualizes placing a unit from a player's pocket onto the board. Start removes the pocket entry,
 * spends one placement from the player's quota and removes the matching pocket panel item, but
 * only for the local player. It then spawns the unit view, and the action completes on its first
 * Update.
 */
using System;
using Framework.Common.Tasks;
using GameVis.Heroes.UI;
using Games.Duel.Core.Data;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Actions;
using UnityEngine;

namespace GameVis.Heroes.Actions
{
	public class PlaceUnitAction : VisAction
	{
		private UnitData unitData;
		private int pocketUnitId;

		public PlaceUnitAction(GameActionData actionData, GameVisualization gameVisualization) : base(actionData, gameVisualization)
		{
			PlaceUnit_GameActionData placeUnitActionData = actionData as PlaceUnit_GameActionData;
			Debug.Log("PlaceUnitAction " + placeUnitActionData.pocketUnitId);
			unitData = placeUnitActionData.unitData;
			pocketUnitId = placeUnitActionData.pocketUnitId;
		}

		public override void Start()
		{
			if (state != TaskState.NotStarted)
				throw new InvalidOperationException();

			PlayerView playerView = gameVisualization.playerViewManager.GetPlayer(unitData.playerId);
			playerView.pocketUnits.Remove(pocketUnitId);
			// This is the quota that AppPlayerController checks on enable when deciding whether to
			// offer pocket dragging.
			playerView.placeQuote--;

			if (gameVisualization.appPlayerController.player.id == playerView.id)
			{
				gameVisualization.battleScreen.pocketUnitsPanel.RemoveItem(pocketUnitId);
			}
			
			gameVisualization.unitViewManager.CreateUnit(unitData);

			base.Start();
		}

		public override void Update()
		{
			if (state != TaskState.Running)
				throw new InvalidOperationException();
			Complete();
		}

		public override void Dispose()
		{
			if (isDisposed)
				return;
			unitData = null;
			base.Dispose();
		}
	}
}
