// Stand-in for the Unity engine's Input, KeyCode, Physics, Time, Screen and Application (headless: input comes from the host), see README.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Return = 13,
		Escape = 27,
		Space = 32,
	}

	// Only the left button (0) exists.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static bool mouseHeld;
		internal static bool mouseUp;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp;
		}
	}

	public static class Physics
	{
		// Hits the object the pointer is on when its layer is in the mask; the hit point is its position.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			var go = EngineHost.pointer;
			if (go == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
			{
				return false;
			}
			hitInfo = new RaycastHit(go.transform, go.transform.position);
			return true;
		}
	}

	public static class Time
	{
		// Real seconds since the last frame.
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int width
		{
			get { return 1536; }
		}

		public static int height
		{
			get { return 2048; }
		}
	}

	public static class Application
	{
		public static bool runInBackground { get; set; }
	}

	public static class RectTransformUtility
	{
		// Headless: the screen point is the world point's x and y.
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return new Vector2(worldPoint.x, worldPoint.y);
		}

		// True when the pointer is on the rect's object or one of its children.
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			var go = EngineHost.pointer;
			for (var t = go == null ? null : go.transform; t != null; t = t.parent)
			{
				if (t == rect)
				{
					return true;
				}
			}
			return false;
		}
	}
}
