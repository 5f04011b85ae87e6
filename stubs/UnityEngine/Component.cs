// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (headless), see README.
namespace UnityEngine
{
	public class Component : Object
	{
		internal bool awoken;
		internal bool enableCalled;
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		internal virtual bool isEnabled
		{
			get { return true; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		// OnEnable / OnDisable when it changes on an active object.
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				Scene.EnabledChanged(this);
			}
		}

		internal override bool isEnabled
		{
			get { return enabledValue; }
		}
	}

	// Project scripts: Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit
	// are found by reflection (public or not, up the class chain) and called by the engine.
	public class MonoBehaviour : Behaviour
	{
	}

	// Components Unity gives a RectTransform (Canvas, graphics, UI controls).
	internal interface IRequireRectTransform
	{
	}
}
