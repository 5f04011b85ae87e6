/*
 * Plays a unit's death. Start sets the Dead flag on the acting player's avatar animator. Update
 * adds frame time and completes the task once one second has passed.
 */
using System;
using Games.Duel.Core.Data.Actions;
using UnityEngine;

namespace GameVis.Duel.Actions
{
	public class UnitDieAction : VisAction
	{
		float _time;

		public UnitDieAction(GameActionData actionData, GameVisualization gameVisualization)
			: base(actionData, gameVisualization)
		{
		}

		public override void Start()
		{
			if (state != Framework.Common.Tasks.TaskState.NotStarted)
			{
				throw new InvalidOperationException();
			}
			var dieAction = (UnitDie_GameActionData)actionData;
			Debug.LogWarning("UnitDieAction.Start " + dieAction.playerId);

			var player = gameVisualization.playerViewManager.GetPlayer(actionData.playerId);
			player.avatarAnimator.SetBool("Dead", true);

			base.Start();
		}

		public override void Update()
		{
			if (state != Framework.Common.Tasks.TaskState.Running)
			{
				throw new InvalidOperationException();
			}
			// _time starts at its field default of zero and is never reset, so an instance times
			// only one run.
			_time += Time.deltaTime;
			if (_time < 1)
			{
				return;
			}

			Complete();
		}

		public override void Dispose()
		{
			Debug.Log("UnitDieAction.Dispose");
			if (isDisposed)
			{
				return;
			}

			base.Dispose();
		}
	}
}
