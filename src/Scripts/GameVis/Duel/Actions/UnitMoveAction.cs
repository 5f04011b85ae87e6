/*
 * Slides the acting player's avatar to a new cell over one second. Start updates the player view's
 * logical position and moved flag at once and sets the Move animation parameter. Update lerps the
 * avatar from where it stood to the target cell's world position and completes when t reaches 1.
 * Dispose sets the Move parameter back to 0.
 */
using System;
using Games.Duel.Core.Data.Actions;
using UnityEngine;

namespace GameVis.Duel.Actions
{
	public class UnitMoveAction : VisAction
	{
		public int currentStep;

		private float _time;
		private Vector3 _startVecPos;
		private Vector3 _targetVecPos;
		private Quaternion _startQuaternion;
		private Quaternion _targetQuaternion;
		private PlayerView _player;

		public UnitMoveAction(GameActionData actionData, GameVisualization gameVisualization)
			: base(actionData, gameVisualization)
		{
		}

		public override void Start()
		{
			if (state != Framework.Common.Tasks.TaskState.NotStarted)
			{
				throw new InvalidOperationException();
			}
			var moveAction = (UnitMove_GameActionData)actionData;
			Debug.LogWarning("UnitMoveAction.Start " + moveAction.playerId + " " + moveAction.position);

			_player = gameVisualization.playerViewManager.GetPlayer(actionData.playerId);

			_player.hasMoved = true;
			// The logical position changes at Start, before the slide plays, so code reading
			// _player.position already sees the target cell.
			_player.position = moveAction.position.MakeClone(); 
			_player.avatarAnimator.SetFloat("Move", 1);

			// The start point is the avatar's actual world position at Start, not the centre of a
			// cell.
			_startVecPos = _player.avatarTransform.position; 
			_targetVecPos = gameVisualization.mapView.GetCellAt(actionData.playerId, moveAction.position).transform.position; 

			base.Start();
		}

		public override void Update()
		{
			if (state != Framework.Common.Tasks.TaskState.Running)
			{
				throw new InvalidOperationException();
			}
			// Clamp01 holds _time at exactly 1 so the equality test below can be met. For example,
			// 0.98 plus a 0.05 s frame gives 1, not 1.03.
			_time = Mathf.Clamp01(_time + Time.deltaTime);

			_player.avatarTransform.position = Vector3.Lerp(_startVecPos, _targetVecPos, _time);
			
			if (_time == 1)
			{
				Complete();
			}
		}

		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			// Sets back the Move parameter that Start raised, whether or not the slide finished.
			_player.avatarAnimator.SetFloat("Move", 0);
			_player = null;

			base.Dispose();
		}
	}
}
