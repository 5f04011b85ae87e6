// Stand-in for the Unity engine's UI components (UnityEngine.UI: Text, Image, Button, InputField, Outline, CanvasScaler,
// GraphicRaycaster), headless: they hold their state; the host reads it and clicks buttons, see README.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour, IRequireRectTransform
	{
		string _text = "";

		public string text
		{
			get { return _text; }
			set { _text = value ?? ""; }
		}
	}

	public class Image : MonoBehaviour, IRequireRectTransform
	{
		public Image()
		{
			color = new Color(1, 1, 1, 1);
			fillAmount = 1;
		}

		public Color color { get; set; }
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; }
	}

	// The host invokes onClick when the button is clicked while its object is active and it is enabled.
	public class Button : MonoBehaviour, IRequireRectTransform
	{
		public Button()
		{
			onClick = new UnityEvent();
		}

		public UnityEvent onClick { get; private set; }
	}

	public class InputField : MonoBehaviour, IRequireRectTransform
	{
		string _text = "";

		public string text
		{
			get { return _text; }
			set { _text = value ?? ""; }
		}
	}

	public class Outline : MonoBehaviour, IRequireRectTransform
	{
	}

	public class CanvasScaler : MonoBehaviour, IRequireRectTransform
	{
		public float scaleFactor { get; set; }
	}

	public class GraphicRaycaster : MonoBehaviour, IRequireRectTransform
	{
	}
}
