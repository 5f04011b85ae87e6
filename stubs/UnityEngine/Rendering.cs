// Stand-in for the Unity engine's Camera, Canvas, Renderer/MeshRenderer, Material, Sprite and Animator (headless: nothing is drawn), see README.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; }

		// The first active object with an enabled Camera.
		public static Camera main
		{
			get
			{
				foreach (var go in Scene.objects)
				{
					var camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled && go.activeInHierarchy)
					{
						return camera;
					}
				}
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray();
		}
	}

	public class Canvas : Behaviour, IRequireRectTransform
	{
		public RenderMode renderMode { get; set; }
	}

	public class Material : Object
	{
		internal Material()
		{
			color = new Color(1, 1, 1, 1);
		}

		internal Material(Material source)
		{
			name = source.name;
			color = source.color;
		}

		public Color color { get; set; }
	}

	public class Renderer : Component
	{
		Material _material = new Material();

		// Each renderer has its own material, so a colour set on one stays on that one.
		public Material material
		{
			get { return _material; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Sprite : Object
	{
	}

	// Headless: animation parameters are accepted and nothing plays.
	public class Animator : Behaviour
	{
		public void SetBool(string name, bool value)
		{
		}

		public void SetFloat(string name, float value)
		{
		}

		public void SetTrigger(string name)
		{
		}
	}
}
