// Stand-in for the Unity engine's scene and script lifecycle (headless): the objects, Awake/OnEnable/Start/
// Update/LateUpdate/OnDisable/OnDestroy by reflection, Instantiate and end-of-frame Destroy, see README.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scene
	{
		// In creation order.
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();

		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Register(GameObject go)
		{
			go.inScene = true;
			objects.Add(go);
			foreach (var c in go.components)
			{
				components.Add(c);
			}
			foreach (var child in go.transform.children)
			{
				Register(child.gameObject);
			}
		}

		// The method a script declares (most derived first, public or not, no parameters), or null.
		static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo method;
			if (methods.TryGetValue((type, name), out method))
			{
				return method;
			}
			for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
			{
				method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			methods[(type, name)] = method;
			return method;
		}

		// Like Unity, an exception in a script is logged and the engine goes on.
		internal static void Call(Component c, string name)
		{
			var method = FindMethod(c.GetType(), name);
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(c.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		// Awake (once), then OnEnable when enabled and still active.
		internal static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			if (!c.destroyed && !c.enableCalled && c.isEnabled && c.gameObject.activeInHierarchy)
			{
				c.enableCalled = true;
				Call(c, "OnEnable");
			}
		}

		static void Sleep(Component c)
		{
			if (c.enableCalled)
			{
				c.enableCalled = false;
				Call(c, "OnDisable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool active = go.activeInHierarchy;
			if (active && !wasActive)
			{
				Activate(go);
			}
			else if (!active && wasActive)
			{
				Deactivate(go);
			}
		}

		static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			foreach (var c in go.components.ToArray())
			{
				if (!c.destroyed && c.gameObject == go && go.activeInHierarchy)
				{
					Wake(c);
				}
			}
			foreach (var child in go.transform.children.ToArray())
			{
				Activate(child.gameObject);
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				Sleep(c);
			}
			foreach (var child in go.transform.children.ToArray())
			{
				Deactivate(child.gameObject);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.awoken || b.destroyed || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (b.enabledValue)
			{
				Wake(b);
			}
			else
			{
				Sleep(b);
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!obj.destroyed && !destroyQueue.Contains(obj))
			{
				destroyQueue.Add(obj);
			}
		}

		// End of frame: OnDisable and OnDestroy, then the objects leave the scene.
		internal static void DestroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				var obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (obj.destroyed)
				{
					continue;
				}
				var go = obj as GameObject;
				if (go != null)
				{
					DestroyTree(go);
				}
				else if (obj is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed: " + obj.name);
				}
				else if (obj is Component)
				{
					var c = (Component)obj;
					if (c.gameObject.inScene)
					{
						Sleep(c);
						if (c.awoken)
						{
							Call(c, "OnDestroy");
						}
					}
					c.destroyed = true;
					c.gameObject.components.Remove(c);
					components.Remove(c);
				}
				else
				{
					obj.destroyed = true;
				}
			}
		}

		static void DestroyTree(GameObject go)
		{
			var tree = new List<GameObject>();
			Collect(go, tree);
			if (go.inScene)
			{
				if (go.activeInHierarchy)
				{
					Deactivate(go);
				}
				foreach (var o in tree)
				{
					foreach (var c in o.components.ToArray())
					{
						if (c.awoken && !c.destroyed)
						{
							Call(c, "OnDestroy");
						}
					}
				}
			}
			var parent = go.transform.parentValue;
			if ((object)parent != null)
			{
				parent.children.Remove(go.transform);
				go.transform.parentValue = null;
			}
			foreach (var o in tree)
			{
				o.destroyed = true;
				objects.Remove(o);
				foreach (var c in o.components)
				{
					c.destroyed = true;
					components.Remove(c);
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (var child in go.transform.children)
			{
				Collect(child.gameObject, list);
			}
		}

		// A copy of the whole tree with its components (fields copied; references into the tree point at the copies),
		// put into the scene under parent (or as a root), then awakened when active.
		internal static Object Instantiate(Object original, Transform parent)
		{
			if ((object)original == null || original.destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			var component = original as Component;
			var go = component != null ? component.gameObject : original as GameObject;
			if (go == null)
			{
				throw new ArgumentException("Instantiate: not a GameObject or Component: " + original);
			}
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(go, map);
			copy.name = go.name + "(Clone)";
			if (go.inScene)
			{
				copy.transform.localPosition = go.transform.position;
				copy.transform.localRotation = go.transform.rotation;
			}
			foreach (var pair in map)
			{
				var c = pair.Key as Component;
				if (c != null && !(c is Transform))
				{
					CopyFields(c, (Component)pair.Value, map);
				}
			}
			if (parent != null)
			{
				copy.transform.parentValue = parent;
				parent.children.Add(copy.transform);
			}
			Register(copy);
			Activate(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name, original.transform is RectTransform);
			copy.layer = original.layer;
			copy.activeSelfValue = original.activeSelfValue;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (var c in original.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in original.transform.children)
			{
				var childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.parentValue = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		// Unity copies what it serializes: here the public fields of project scripts and all fields of engine
		// components, when they hold values, strings or engine objects. Other fields keep the new instance's values.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			var behaviour = from as Behaviour;
			if (behaviour != null)
			{
				((Behaviour)to).enabledValue = behaviour.enabledValue;
			}
			for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields of project scripts are skipped here even when marked
					// [SerializeField], and array or list fields keep the new instance's values;
					// Unity's Instantiate copies both.
					if (f.IsInitOnly || !(f.IsPublic || engineType))
					{
						continue;
					}
					object value = f.GetValue(from);
					if (f.FieldType.IsValueType || f.FieldType == typeof(string))
					{
						f.SetValue(to, value);
					}
					else if (value is Material)
					{
						// Each Material held in a field gets its own copy here. In Unity, the
						// clone's field keeps pointing at the same material, because a material is
						// not part of the copied tree.
						f.SetValue(to, new Material((Material)value));
					}
					else if (value is Object)
					{
						Object mapped;
						f.SetValue(to, map.TryGetValue((Object)value, out mapped) ? mapped : value);
					}
					else if (value == null && typeof(Object).IsAssignableFrom(f.FieldType))
					{
						f.SetValue(to, null);
					}
				}
			}
		}
	}
}
