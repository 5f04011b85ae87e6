/*
 * Visualizes a unit choosing to defend. Start only marks the unit's view as having acted this
 * turn, which keeps AppPlayerController from selecting it again, and the action completes on its
 * first Update.
 */
using System;
using Framework.Common.Tasks;
using Games.Heroes.Core.Data.Actions;
using UnityEngine;

namespace GameVis.Heroes.Actions
{
	public class UnitDefendAction : VisAction
	{
		public UnitDefendAction(GameActionData actionData, GameVisualization gameVisualization) : base(actionData, gameVisualization) {}

		public override void Start()
		{
			if (state != TaskState.NotStarted)
				throw new InvalidOperationException();
			var unitView = gameVisualization.unitViewManager.GetUnitView(actionData.unitId);
			unitView.hasTurned = true;
			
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
			base.Dispose();
		}
	}
}
