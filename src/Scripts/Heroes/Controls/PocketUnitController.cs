using System;
using ClientFramework;
using Framework.GameCore;
using GameVis.Heroes.UI;
using Games.Heroes.Core;
using Games.Heroes.Core.Data;
using UnityEngine;

namespace GameVis.Heroes.Controls
{
	/// <summary>
	/// Drags pocket units from the panel onto the map. It responds only between Activate and
	/// Deactivate.
	/// </summary>
	public class PocketUnitController : PumpBehaviour
	{
		public bool isDragging
		{
			get
			{
				return _draggingPocketUnit != null;
			}
		}

		private AppPlayerController _appPlayerController;
		private PocketUnitItem _draggingPocketUnit;
		private Transform _draggingUnit;
		public bool isActive;
		public Action<PocketUnitItem> onDragComplete;

		public void Init(AppPlayerController appPlayerController)
		{
			this._appPlayerController = appPlayerController;
		}

		public void Activate()
		{
			// Activate and Deactivate can be called again safely, so the press handler is
			// subscribed at most once.
			if (isActive)
				return;
			isActive = true;
			// A green panel background means placement is possible, and white means it is not.
			_appPlayerController.gameVisualization.battleScreen.pocketUnitsPanel.background.color = new Color(0, 1, 0, 0.5f);
			_appPlayerController.gameVisualization.battleScreen.pocketUnitsPanel.onItemPress += OnPocketUnitPress;
		}

		public void Deactivate()
		{
			if (!isActive)
				return;
			isActive = false;
			_appPlayerController.gameVisualization.battleScreen.pocketUnitsPanel.background.color = new Color(1, 1, 1, 0.5f);
			_appPlayerController.gameVisualization.battleScreen.pocketUnitsPanel.onItemPress -= OnPocketUnitPress;
			// A drag cut short here does not fire onDragComplete.
			StopDragging();
		}

		private void OnPocketUnitPress(PocketUnitItem pocketUnitItem)
		{
			StartDragging(pocketUnitItem);
		}
		
		protected override void Update()
		{
			if (!isActive)
				return;
			if (_draggingPocketUnit != null)
			{
				// The drag ends as soon as the left button is up. The item is kept before
				// StopDragging clears it, and the callback runs after the preview is gone and
				// highlights are reset.
				if (!Input.GetMouseButton(0))
				{
					// End drag
					PocketUnitItem pocketUnit = _draggingPocketUnit;
					StopDragging();
					if (onDragComplete != null)
						onDragComplete(pocketUnit);
				}
				else
				{
					UpdateDraggingUnitPosition();
				}
			}
		}

		private void StartDragging(PocketUnitItem pocketUnitItem)
		{
			// Only one drag can run at a time. A second press during a drag throws.
			if (_draggingPocketUnit != null)
				throw new Exception();

			_draggingPocketUnit = pocketUnitItem;
			_draggingPocketUnit.highlight.SetActive(true);

			// The preview prefab is loaded by unit type id. A missing prefab makes Instantiate
			// fail.
			GameObject draggingUnitGO = (GameObject) Instantiate(Resources.Load("Heroes/Units/Prefabs/" + _draggingPocketUnit.unitTypeId));
			draggingUnitGO.name = _draggingPocketUnit.unitTypeId + " " + _draggingPocketUnit.pocketUnitId;
			_draggingUnit = draggingUnitGO.transform;
			// The preview faces the same way as a placed unit.
			HexDirection direction = _appPlayerController.player.id == MagicNumbers.leftPlayerId ? HexDirection.E : HexDirection.W;
			_draggingUnit.rotation = VisUtils.HexDirectionToQuaternion(direction);

			UpdateDraggingUnitPosition();

			// Starting a drag drops the current unit selection and hides its indicator.
			if (_appPlayerController.selectedUnit != null)
			{
				_appPlayerController.gameVisualization.selectionIndicatorGO.SetActive(false);
				_appPlayerController.selectedUnit = null;
			}

			_appPlayerController.gameVisualization.mapView.SetUnitPlacementHighlightMode();
		}
		
		private void StopDragging()
		{
			if (_draggingPocketUnit == null)
				return;
			if (_draggingPocketUnit != null)
			{
				_draggingPocketUnit.highlight.SetActive(false);
				_draggingPocketUnit = null;
			}

			if (_draggingUnit != null)
			{
				Destroy(_draggingUnit.gameObject);
				_draggingUnit = null;
			}
			
			_appPlayerController.gameVisualization.mapView.SetDefaultHighlightMode();
		}

		private void UpdateDraggingUnitPosition()
		{
			if (_draggingUnit == null)
			{
				Debug.LogWarning("UpdateDraggingUnitPosition _draggingUnit=null");
				return;
			}
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// Hits only layer 8 within 1000 units. When nothing is hit, the preview keeps its last
			// position.
			int layerMask = 1 << 8;
			if (Physics.Raycast(ray, out hit, 1000f, layerMask))
			{
				_draggingUnit.position = hit.point;
			}
		}
		
		public override void Dispose()
		{
			if (isDisposed)
				return;
			// Deactivate runs before the references are cleared, because it uses
			// _appPlayerController.
			Deactivate();
			onDragComplete = null;
			_appPlayerController = null;
			base.Dispose();
		}
	}
}
