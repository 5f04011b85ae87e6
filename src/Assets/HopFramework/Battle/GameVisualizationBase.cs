/*
 * Abstract base for a battle's presentation. It owns an EventMessenger, created in Awake, on which
 * Battle waits for BattleFinished, and it exposes the screen element that subclasses supply.
 */
using ClientFramework.UI.Screens;
using Framework.Common;
using UnityEngine;

namespace ClientFramework.Battles
{
	public abstract class GameVisualizationBase : PumpBehaviour
	{
		public EventMessenger eventMessenger {get; private set;}

		public abstract ScreenUIElement screen {get;}

		protected override void Awake()
		{
			base.Awake();
			
			eventMessenger = new EventMessenger();
		}

		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			
			// The messenger is disposed only after the base teardown has run.
			base.Dispose();
			
			if (eventMessenger != null)
			{
				eventMessenger.Dispose();
				eventMessenger = null;
			}
		}
	}
}
