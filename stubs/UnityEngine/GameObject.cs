// Stand-in for the Unity engine's GameObject (headless), see README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool inScene;

		// A new object is a root of the scene, active.
		public GameObject(string name) : this(name, false)
		{
			Scene.Register(this);
		}

		// Made outside the scene (a resource template or a copy being built).
		internal GameObject(string name, bool ui)
		{
			this.name = name;
			var t = ui ? new RectTransform() : new Transform();
			t.gameObject = this;
			components.Add(t);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public int layer { get; set; }

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!inScene || destroyed || !activeSelfValue)
				{
					return false;
				}
				var parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			Scene.ActiveChanged(this, wasActive);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Constructor, then (on an object active in the scene) Awake and OnEnable.
		internal Component AddComponent(Type type)
		{
			if (type == typeof(Transform))
			{
				return transform;
			}
			if (type == typeof(RectTransform) || typeof(IRequireRectTransform).IsAssignableFrom(type))
			{
				MakeUI();
				if (type == typeof(RectTransform))
				{
					return transform;
				}
			}
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (inScene)
			{
				Scene.components.Add(component);
			}
			if (activeInHierarchy)
			{
				Scene.Wake(component);
			}
			return component;
		}

		// Unity turns an object's Transform into a RectTransform when a UI component needs one.
		void MakeUI()
		{
			var old = transform;
			if (old is RectTransform)
			{
				return;
			}
			var t = new RectTransform();
			t.gameObject = this;
			t.CopyFrom(old);
			components[0] = t;
			if (old.parentValue != null)
			{
				var siblings = old.parentValue.children;
				siblings[siblings.IndexOf(old)] = t;
			}
			foreach (var child in t.children)
			{
				child.parentValue = t;
			}
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
			{
				if (c is T && !c.destroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		// "Root/child" walks the hierarchy from a root; a plain name is any object. Active objects only.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (var go in Scene.objects)
			{
				if (parts.Length == 1)
				{
					if (go.name == name && go.activeInHierarchy)
					{
						return go;
					}
				}
				else if (go.transform.parent == null && go.name == parts[0])
				{
					var found = go.transform.Find(name.Substring(parts[0].Length + 1));
					if (found != null && found.gameObject.activeInHierarchy)
					{
						return found.gameObject;
					}
				}
			}
			return null;
		}
	}
}
