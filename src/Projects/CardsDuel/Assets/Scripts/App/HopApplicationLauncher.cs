/*
 * Startup behaviour that builds the scene. It instantiates the environment prefab and creates a
 * HopApplication root holding a screen-space overlay canvas and an event system. It then adds the
 * HopApplication component to that root and destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	public class HopApplicationLauncher : MonoBehaviour
	{
		private void Start()
		{
			var environment = (GameObject)GameObject.Instantiate(Resources.Load("App/Environment"));
			// HopApplication.Initialize finds its camera by the path Environment/VectrosityCamera,
			// so this name has to stay.
			environment.name = "Environment";

			var go = new GameObject("HopApplication");

			// canvas
			var canvasHolder = new GameObject("Canvas");
			canvasHolder.transform.SetParent(go.transform);

			var canvas = canvasHolder.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;

			var scaler = canvasHolder.AddComponent<CanvasScaler>();
			// With the scaler's default constant pixel size mode, UI draws at half its authored
			// pixel size.
			scaler.scaleFactor = 0.5f;
			canvasHolder.AddComponent<GraphicRaycaster>();

			// event system
			var container = new GameObject("EventSystem");
			container.transform.SetParent(canvasHolder.transform);

			container.AddComponent<UnityEngine.EventSystems.EventSystem>();
			container.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
			container.AddComponent<UnityEngine.EventSystems.TouchInputModule>();

            // app
			go.AddComponent<HopApplication>();

			Destroy(gameObject);
		}
	}
}
