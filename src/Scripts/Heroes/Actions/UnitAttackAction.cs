/*
 * Visualizes one unit attacking another. Start marks the attacker as having acted this turn,
 * applies the damage to the target's view and triggers the attack and hit animations. Update then
 * waits about one second of accumulated frame time before completing, so any action queued after
 * this one plays after the hit.
 */
using System;
using Framework.Common.Tasks;
using GameVis.Heroes.UI;
using GameVis.Heroes.Units;
using Games.Duel.Core.Data;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Actions;
using UnityEngine;

namespace GameVis.Heroes.Actions
{
	public class UnitAttackAction : VisAction
	{
		private float _time;
		
		public UnitAttackAction(GameActionData actionData, GameVisualization gameVisualization) : base(actionData, gameVisualization)
		{
			Debug.Log("UnitAttackAction.ctor");
		}

		public override void Start()
		{
			if (state != TaskState.NotStarted)
				throw new InvalidOperationException();
			// The timer is reset here, and Update adds Time.deltaTime until it reaches 1 second.
			_time = 0f;
			
			UnitAttack_GameActionData attackActionData = (UnitAttack_GameActionData) actionData;
			Debug.Log("UnitAttackAction.Start " + attackActionData.damage);
			UnitView attackingUnitView = gameVisualization.unitViewManager.GetUnitView(attackActionData.unitId);
			attackingUnitView.hasTurned = true;
			UnitView targetUnitView = gameVisualization.unitViewManager.GetUnitView(attackActionData.targetUnitId);
			// Damage is applied to the view immediately at Start, not when the animation finishes.
			targetUnitView.Damage(attackActionData.damage);
			attackingUnitView.animator.SetTrigger("Attack");
			targetUnitView.animator.SetTrigger("Damage");
			base.Start();
		}

		public override void Update()
		{
			if (state != TaskState.Running)
				throw new InvalidOperationException();
			_time += Time.deltaTime;
			if (_time < 1f)
				return;
			Complete();
		}

		public override void Dispose()
		{
			Debug.Log("UnitAttackAction.Dispose");
			if (isDisposed)
				return;
			base.Dispose();
		}
	}
}
