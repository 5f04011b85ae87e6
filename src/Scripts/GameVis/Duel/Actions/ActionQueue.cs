/*
 * Turns a batch of game action records into visual tasks and runs them on the base task queue,
 * which is set up to fail as a whole if any task fails. HandleActions fills and starts the queue
 * once. After that the owner calls Update every frame, and Update passes the tick to whichever
 * task is current.
 */
using System;
using System.Collections.Generic;
using Framework.Common.Tasks;
using Games.Duel.Core.Data.Actions;

namespace GameVis.Duel.Actions
{
	public class ActionQueue : TaskQueue
	{
		public ActionQueue(GameVisualization gameVisualization)
			: base(TaskQueueMode.FailOnAnyTask, false)
		{
			this.gameVisualization = gameVisualization;
		}

		public GameVisualization gameVisualization { get; private set; }

		public void HandleActions(List<GameActionData> actionDataList)
		{
			// A queue takes one batch only; calling this again after it has started throws.
			if (state != TaskState.NotStarted)
			{
				throw new InvalidOperationException();
			}
			// A null or empty list is rejected before anything is added or started.
			if (actionDataList == null || actionDataList.Count == 0)
			{
				throw new InvalidOperationException("actionDataList=" + actionDataList);
			}

			foreach (var actionData in actionDataList)
			{
				AddTask(VisAction.Create(actionData, gameVisualization));
			}

			Start();
		}

		public void Update()
		{
			if (state != TaskState.Running)
			{
				return;
			}

			// While the queue runs it must have a current task, and that task must be a VisAction,
			// because only VisAction has the per-frame Update hook.
			if (currentTask == null)
			{
				throw new InvalidOperationException();
			}

			var visAction = currentTask as VisAction;
			if (visAction == null)
			{
				throw new InvalidOperationException();
			}

			visAction.Update();
		}

		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}

			gameVisualization = null;

			base.Dispose();
		}
	}
}
