/*
 * Visualizes a unit's death. Start looks up the unit view and sets the animator's Dead flag.
 * Update then waits about one second of accumulated frame time for the animation before asking the
 * unit view manager to remove the view and completing.
 */
using System;
using Framework.Common.Tasks;
using GameVis.Heroes.Units;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Actions;
using UnityEngine;

namespace GameVis.Heroes.Actions
{
	public class UnitDieAction : VisAction
	{
		/// <summary>
		/// Kept from Start so that Update can remove the same view once the delay has passed.
		/// </summary>
		private UnitView _unitView;
		private float _time;
		
		public UnitDieAction(GameActionData actionData, GameVisualization gameVisualization) : base(actionData, gameVisualization) {}

		public override void Start()
		{
			if (state != TaskState.NotStarted)
				throw new InvalidOperationException();
			UnitDie_GameActionData dieActionData = (UnitDie_GameActionData) actionData;
			Debug.LogWarning("UnitDieAction.Start " + dieActionData.unitId);
			_unitView = gameVisualization.unitViewManager.GetUnitView(dieActionData.unitId);
			_unitView.animator.SetBool("Dead", true);
			base.Start();
		}

		public override void Update()
		{
			if (state != TaskState.Running)
				throw new InvalidOperationException();
			
			_time += Time.deltaTime;
			if (_time < 1f)
				return;
			// The view is removed only after the delay, so the death animation is visible before
			// the view disappears.
			gameVisualization.unitViewManager.RemoveUnit(_unitView, true);
			
			Complete();
		}

		public override void Dispose()
		{
			Debug.Log("UnitDieAction.Dispose");
			if (isDisposed)
				return;
			_unitView = null;
			base.Dispose();
		}
	}
}
