/*
 * Abstract base for objects that start a battle. It stores the starting and completion callbacks
 * given at initialization, logs each event before passing it on, and disposes itself once a battle
 * completes.
 */
using System;
using Framework.Common;
using UnityEngine;

namespace ClientFramework.Battles.Launchers
{
	public abstract class BattleLauncherBase : PumpBehaviour
	{
		private Action<Battle> _onBattleStarting;
		private Action<Battle> _onBattleComplete;
		
		public BattleLauncherBase()
		{
		}
		
		protected virtual void Initialize(Action<Battle> onBattleStarting, Action<Battle> onBattleComplete)
		{
			// The callbacks are stored only if the base initialization succeeds.
			if (!Initialize())
			{
				return;
			}
			
			_onBattleStarting = onBattleStarting;
			_onBattleComplete = onBattleComplete;
		}
		
		public abstract void Launch();
		
		protected void OnBattleStarting(Battle battle)
		{
			DebugUtils.Log("Battle " + battle.id + " starting");

			if (_onBattleStarting != null)
			{
				_onBattleStarting(battle);
			}
		}
		
		protected void OnBattleComplete(Battle battle)
		{
			DebugUtils.Log("Battle " + battle.id + " complete");
			
			if (_onBattleComplete != null)
			{
				_onBattleComplete(battle);
			}
			
			// A launcher serves one battle, so it disposes after passing completion on.
			Dispose();
		}

		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			
			_onBattleStarting = null;
			_onBattleComplete = null;
			
			base.Dispose();
		}
	}
}
