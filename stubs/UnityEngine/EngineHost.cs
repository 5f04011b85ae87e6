// Stand-in for the Unity player's engine loop (headless): the API the host (stubs/UnityPlayer) drives the engine with:
// frames, the pointer, the mouse button, keys, the scene's objects and PlayerPrefs' file, see README.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrameTime;
		static GameObject pressedObject;
		static bool pointerDownPending;
		static bool clickPending;

		// The object the pointer is on (null: none).
		public static GameObject pointer { get; private set; }

		public static void SetPointer(GameObject go)
		{
			pointer = go;
			Input.mousePosition = go == null ? Vector3.zero : go.transform.position;
		}

		// Left button down: the pointed UI object's IPointerDownHandlers in the next frame.
		public static void PressMouse()
		{
			Input.mouseHeld = true;
			pressedObject = pointer;
			pointerDownPending = true;
		}

		// Left button up: in the next frame GetMouseButtonUp(0), and a Button's onClick when released on the pressed object.
		public static void ReleaseMouse()
		{
			Input.mouseHeld = false;
			Input.mouseUp = true;
			clickPending = pointer != null && pointer == pressedObject;
			pressedObject = null;
		}

		// GetKeyUp(key) is true during the next frame.
		public static void PressKey(KeyCode key)
		{
			Input.keysUp.Add(key);
		}

		// One frame: pointer events, Start, Update, LateUpdate, then the Destroys of the frame.
		public static void RunFrame()
		{
			double now = clock.Elapsed.TotalSeconds;
			Time.deltaTime = (float)(now - lastFrameTime);
			lastFrameTime = now;

			if (pointerDownPending)
			{
				pointerDownPending = false;
				SendPointerDown();
			}
			if (clickPending)
			{
				clickPending = false;
				Click();
			}

			var frame = Scene.components.ToArray();
			foreach (var c in frame)
			{
				if (!c.started && Runs(c))
				{
					c.started = true;
					Scene.Call(c, "Start");
				}
			}
			foreach (var c in frame)
			{
				if (c.started && Runs(c))
				{
					Scene.Call(c, "Update");
				}
			}
			foreach (var c in frame)
			{
				if (c.started && Runs(c))
				{
					Scene.Call(c, "LateUpdate");
				}
			}
			Scene.DestroyQueued();

			Input.keysUp.Clear();
			Input.mouseUp = false;
			PlayerPrefs.SaveIfChanged();
		}

		static bool Runs(Component c)
		{
			return c is MonoBehaviour && !c.destroyed && c.awoken && c.isEnabled && c.gameObject.activeInHierarchy;
		}

		// Like Unity's bubbling: the first object up from the pointed one that has an active handler gets the event.
		static void SendPointerDown()
		{
			if (pointer == null || !pointer.activeInHierarchy || !(pointer.transform is RectTransform))
			{
				return;
			}
			for (var t = pointer.transform; t != null; t = t.parent)
			{
				var handlers = new List<IPointerDownHandler>();
				foreach (var c in t.gameObject.components)
				{
					var handler = c as IPointerDownHandler;
					if (handler != null && !c.destroyed && c.isEnabled)
					{
						handlers.Add(handler);
					}
				}
				if (handlers.Count == 0)
				{
					continue;
				}
				var eventData = new PointerEventData(EventSystem.current);
				foreach (var handler in handlers)
				{
					try
					{
						handler.OnPointerDown(eventData);
					}
					catch (Exception e)
					{
						Debug.LogError("OnPointerDown: " + e);
					}
				}
				return;
			}
		}

		static void Click()
		{
			if (pointer == null || !pointer.activeInHierarchy || !(pointer.transform is RectTransform))
			{
				return;
			}
			for (var t = pointer.transform; t != null; t = t.parent)
			{
				var button = t.GetComponent<Button>();
				if (button != null)
				{
					if (button.enabled)
					{
						try
						{
							button.onClick.Invoke();
						}
						catch (Exception e)
						{
							Debug.LogError("onClick: " + e);
						}
					}
					return;
				}
			}
		}

		// The scene's objects in creation order (active or not).
		public static IList<GameObject> objects
		{
			get { return Scene.objects.AsReadOnly(); }
		}

		public static void LoadPlayerPrefs(string path)
		{
			PlayerPrefs.Load(path);
		}

		// OnApplicationQuit on the scene's scripts, then every object is destroyed and PlayerPrefs saved.
		public static void Quit()
		{
			foreach (var c in Scene.components.ToArray())
			{
				if (Runs(c))
				{
					Scene.Call(c, "OnApplicationQuit");
				}
			}
			foreach (var go in Scene.objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					Object.Destroy(go);
				}
			}
			Scene.DestroyQueued();
			PlayerPrefs.SaveIfChanged();
		}
	}
}
