/*
 * Animates a unit walking along a path of hex positions, one cell per step. Start validates the
 * data, immediately sets the unit's logical position to the last path entry and turns on the move
 * animation. StartStep and Update then interpolate the transform's position and facing from cell
 * to cell, with each step taking about a quarter second. The action completes after the last step,
 * and Dispose sets the move animation parameter back to zero.
 */
using System;
using Framework.Common.Tasks;
using Framework.GameCore.Data;
using GameVis.Heroes.Units;
using Games.Heroes.Core.Data.Actions;
using UnityEngine;

namespace GameVis.Heroes.Actions
{
	public class UnitMoveAction : VisAction
	{
		private UnitView _unitView;
		private UnitMove_GameActionData _moveActionData;
		public int currentStep;
		public float t;
		private Vector3 _startVecPos;
		private Vector3 _targetVecPos;
		private Quaternion _startQuaternion;
		private Quaternion _targetQuaternion;

		public UnitMoveAction(GameActionData actionData, GameVisualization gameVisualization) : base(actionData, gameVisualization) {}
		
		public override void Start()
		{
			if (state != TaskState.NotStarted)
				throw new InvalidOperationException();
			
			_moveActionData = actionData as UnitMove_GameActionData;
			if (_moveActionData == null)
				throw new InvalidOperationException();
			
			_unitView = gameVisualization.unitViewManager.GetUnitView(_moveActionData.unitId);
			if (_unitView == null)
				throw new Exception("_unitView==null " + _moveActionData.unitId);
			if (_moveActionData == null)
				throw new Exception("_moveActionData==null");
			if (_moveActionData.path == null)
				throw new Exception("_moveActionData.path==null");
			if (_moveActionData.path.Count <= 0)
				throw new Exception("_moveActionData.path.Count==" + _moveActionData.path.Count);
			
			// Move unit view to target before animation
			_unitView.position = _moveActionData.path[_moveActionData.path.Count - 1].MakeClone();
			
			// Mark unit as turned
			_unitView.hasTurned = true;
			// The logical position is already at the destination, while the transform catches up
			// over the following frames. The Move float keeps the walking animation on for the
			// whole path.
			_unitView.animator.SetFloat("Move", 1f);
			StartStep();
			
			base.Start();
		}

		public override void Update()
		{
			if (state != TaskState.Running)
				throw new InvalidOperationException();

			// Multiplying by 4 makes one step last 0.25 seconds of frame time. Clamping makes t
			// land exactly on 1, so the equality check below can fire.
			t = Mathf.Clamp01(t + Time.deltaTime * 4);
			
			// Interploate position
			_unitView.transform.position = Vector3.Lerp(_startVecPos, _targetVecPos, t);
			
			// Interpolate rotation
			_unitView.transform.rotation = Quaternion.Lerp(_startQuaternion, _targetQuaternion, t);

			// When a step ends, the next one starts. After the last path entry the action
			// completes. For example, a 3-entry path runs steps 0, 1 and 2 and completes when
			// currentStep becomes 3.
			if (t == 1)
			{
				currentStep++;
				if (currentStep < _moveActionData.path.Count)
				{
					StartStep();
				}
				else
				{
					Complete();
				}
			}
		}

		private void StartStep()
		{
			// The first step starts from wherever the transform currently is, with path[0] as the
			// first cell to walk to. Later steps start from the previous step's target position
			// and rotation rather than re-reading the transform.
			if (currentStep == 0)
			{
				_startVecPos = _unitView.transform.position;
				_targetVecPos = VisUtils.GetCellViewPosition(_moveActionData.path[0].ToCellPoint());
				_startQuaternion = _unitView.transform.rotation;
				_targetQuaternion = VisUtils.HexDirectionToQuaternion(_moveActionData.path[0].direction);
			}
			else
			{
				_startVecPos = _targetVecPos;
				_targetVecPos = VisUtils.GetCellViewPosition(_moveActionData.path[currentStep].ToCellPoint());
				_startQuaternion = _targetQuaternion;
				_targetQuaternion = VisUtils.HexDirectionToQuaternion(_moveActionData.path[currentStep].direction);
			}
			t = 0;
		}
		
		public override void Dispose()
		{
			if (isDisposed)
				return;
			// Resets the move animation parameter that Start set to 1.
			_unitView.animator.SetFloat("Move", 0f);
			_unitView = null;
			_moveActionData = null;
			base.Dispose();
		}
	}
}
