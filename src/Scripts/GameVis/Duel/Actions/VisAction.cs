/*
 * Base for the frame-driven visual tasks. It holds the action record and the visualization they
 * act on. Create picks the subclass from the action type and throws for any type it does not
 * handle. Subclasses override Start and Update and call Complete when done; Dispose drops both
 * references.
 */
using System;
using Framework.Common.Tasks;
using Games.Duel.Core.Data.Actions;

namespace GameVis.Duel.Actions
{
	public class VisAction : TaskBase
	{
		protected VisAction(GameActionData actionData, GameVisualization gameVisualization)
		{
			this.gameVisualization = gameVisualization;
			this.actionData = actionData;
		}

		public static VisAction Create(GameActionData actionData, GameVisualization gameVisualization)
		{
			switch (actionData.type)
			{
				case Games.Duel.Core.GameActionType.UnitMove:
					return new UnitMoveAction(actionData, gameVisualization);

				case Games.Duel.Core.GameActionType.UnitAttack:
					return new UnitAttackAction(actionData, gameVisualization);

				case Games.Duel.Core.GameActionType.UnitDie:
					return new UnitDieAction(actionData, gameVisualization);

				default:
					throw new NotImplementedException();
			}
		}

		public GameVisualization gameVisualization { get; private set; }

		public GameActionData actionData { get; private set; }

		/// <summary>
		/// Empty by default. ActionQueue.Update calls it each frame on the running task.
		/// </summary>
		public virtual void Update()
		{
		}

		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}

			actionData = null;
			gameVisualization = null;

			base.Dispose();
		}
	}
}
