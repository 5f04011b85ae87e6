/*
 * Base class for the visual tasks that ActionQueue plays back; each one carries its action record
 * and the visualization it acts on. Create is the factory that maps each action type to its
 * subclass. Subclasses override Start to apply their effect, Update to advance each frame and call
 * Complete, and Dispose to release their references.
 */
using System;
using Framework.Common.Tasks;
using Games.Heroes.Core;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Actions;

namespace GameVis.Heroes.Actions
{
	public class VisAction : TaskBase
	{
		public GameVisualization gameVisualization  { get; private set; }
		public GameActionData actionData  { get; private set; }

		protected VisAction(GameActionData actionData, GameVisualization gameVisualization)
		{
			this.gameVisualization = gameVisualization;
			this.actionData = actionData;
		}

		public static VisAction Create(GameActionData actionData, GameVisualization gameVisualization)
		{
			// Only these five action types are supported; any other type throws. ActionQueue
			// builds every task before starting, so that throw stops the batch before any action
			// plays.
			switch (actionData.type)
			{
				case GameActionType.PlaceUnit:
					return new PlaceUnitAction(actionData, gameVisualization);
				case GameActionType.UnitMove:
					return new UnitMoveAction(actionData, gameVisualization);
				case GameActionType.UnitDefend:
					return new UnitDefendAction(actionData, gameVisualization);
				case GameActionType.UnitAttack:
					return new UnitAttackAction(actionData, gameVisualization);
				case GameActionType.UnitDie:
					return new UnitDieAction(actionData, gameVisualization);
			}
			throw new NotSupportedException("actionData.type=" + actionData.type);
		}

		/// <summary>
		/// ActionQueue calls this each frame, and only for the task that is currently running.
		/// </summary>
		public virtual void Update()
		{}

		public override void Dispose()
		{
			if (isDisposed)
				return;
			actionData = null;
			gameVisualization = null;
			base.Dispose();
		}
	}
}
