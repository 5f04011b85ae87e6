/*
 * Plays one attack over one second of frame time. Start marks the attacker as having attacked,
 * records the firing cell and triggers the attack animation. It also fixes the bolt path, from two
 * units above the firing cell to the target cell on the opponent's side. Update advances a timer
 * and, if the record says damage, takes one health point from the opponent at 0.25 s. It flies a
 * bolt prefab along an arc between 0.1 s and 0.9 s and completes at 1 s. Dispose destroys any bolt
 * still in flight.
 */
using System;

using UnityEngine;
using Games.Duel.Core.Data.Actions;

namespace GameVis.Duel.Actions
{
	public class UnitAttackAction : VisAction
	{
		float _time;
		/// <summary>
		/// Times in seconds since Start: the bolt exists in [0.1, 0.9), damage lands at 0.25 and
		/// the task ends at 1.
		/// </summary>
		readonly float _boltStartTime = 0.1f;
		readonly float _boltEndTime = 0.9f;
		readonly float _damageTime = 0.25f;
		/// <summary>
		/// Copied from the action record at Start and cleared once damage is applied, so health
		/// drops by at most one per attack.
		/// </summary>
		bool _damage;
		GameObject _bolt;

		Vector3 from;
		Vector3 to;
		
		UnitAttack_GameActionData _attackActionData;

		public UnitAttackAction(GameActionData actionData, GameVisualization gameVisualization)
			: base(actionData, gameVisualization)
		{
			Debug.Log("UnitAttackAction.ctor");
		}

		public override void Start()
		{
			if (state != Framework.Common.Tasks.TaskState.NotStarted)
			{
				throw new InvalidOperationException();
			}
			_time = 0;
			var attackActionData = (UnitAttack_GameActionData)actionData;
			Debug.Log("UnitAttackAction.Start " + attackActionData.damage);

			_attackActionData = attackActionData;

			var player = gameVisualization.playerViewManager.GetPlayer(_attackActionData.playerId);

			player.hasAttacked = true;
			player.lastAttackPosition = _attackActionData.fromCell.MakeClone();
			player.avatarAnimator.SetTrigger("Attack");

			// The bolt leaves two units above the attacker's cell and aims at the target cell,
			// which is looked up on the opponent's side of the map.
			from = gameVisualization.mapView.GetCellAt(player.id, attackActionData.fromCell).transform.position + (Vector3.up * 2);
			to = gameVisualization.mapView.GetCellAt(Games.Duel.Core.MagicNumbers.GetOpponentPlayerId(player.id), attackActionData.targetCell).transform.position;

			_damage = attackActionData.damage;

			base.Start();
		}

		public override void Update()
		{
			if (state != Framework.Common.Tasks.TaskState.Running)
			{
				throw new InvalidOperationException();
			}
			_time += Time.deltaTime;

			if (_damage && _time >= _damageTime)
			{
				// Cleared first so later frames past 0.25 s do not apply the damage again.
				_damage = false;
				var target = gameVisualization.playerViewManager.GetPlayer(Games.Duel.Core.MagicNumbers.GetOpponentPlayerId(actionData.playerId));
				target.health -= 1;
				target.healthUI.SetHealth(target.health);
				target.avatarAnimator.SetTrigger("Damage");
			}

			// The bolt is spawned only inside its window; if one frame jumps from below 0.1 to 0.9
			// or later, it is never spawned.
			if (_bolt == null && _time >= _boltStartTime && _time < _boltEndTime)
			{
				_bolt = GameObject.Instantiate(Resources.Load<GameObject>("Duel/Bolt"));
				_bolt.transform.position = from;
				// For the right player the bolt prefab is turned 180° about z so that it faces the
				// other way.
				if(_attackActionData.playerId == Games.Duel.Core.MagicNumbers.rightPlayerId)
					_bolt.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
			}
			// Checked after the spawn step, so a bolt is removed on the first frame at or past 0.9
			// s.
			if (_bolt != null && _time >= _boltEndTime)
			{
				GameObject.Destroy(_bolt);
				_bolt = null;
			}
			if (_bolt != null)
			{
				// x maps the bolt window onto 0..1. For example, at _time 0.5, x = (0.5 − 0.1) /
				// 0.8 = 0.5, so the bolt is halfway along at height sin(π/2)·4 = 4.
				float x = (_time - _boltStartTime) / (_boltEndTime - _boltStartTime);
				var pos = Vector3.Lerp(from, to, x);
				// The lerped y is overwritten, so the arc always runs from height 0 up to 4 and
				// back to 0, whatever heights the two cells have.
				pos.y = Mathf.Sin(x * Mathf.PI) * 4f;
				_bolt.transform.position = pos;
			}
			
			// The task completes on the first frame at or after one second.
			if (_time < 1)
			{
				return;
			}

			Complete();
		}

		public override void Dispose()
		{
			Debug.Log("UnitAttackAction.Dispose");
			if (isDisposed)
			{
				return;
			}

			if (_bolt != null) {
				GameObject.Destroy (_bolt);
				_bolt = null;
			}
			base.Dispose();
		}
	}
}
