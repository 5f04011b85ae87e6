using UnityEngine;
using UnityEngine.UI;

namespace ClientFramework.UI
{
    // A full-screen image over the whole UI that catches input while it is shown.
    public static class UIBlocker
    {
        private static GameObject _blocker;

        public static void Create()
        {
            _blocker = new GameObject("UIBlocker");
            _blocker.AddComponent<RectTransform>().SetParent(AppUI.instance.GetLayer(UILayer.SplashOverlay), false);
            _blocker.AddComponent<Image>().color = Color.clear;
            _blocker.SetActive(false);
        }

        public static void Destroy()
        {
            if (_blocker != null)
            {
                Object.Destroy(_blocker);
                _blocker = null;
            }
        }
    }
}
