// Stand-in for the Unity engine's UnityEvent and UnityAction (UnityEngine.Events), see README.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			listeners.RemoveAll(l => l.Equals(call));
		}

		// Listeners added or removed by a listener take effect from the next Invoke.
		public void Invoke()
		{
			foreach (var listener in listeners.ToArray())
			{
				listener();
			}
		}
	}
}
