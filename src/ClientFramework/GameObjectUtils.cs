/*
 * Small Unity helpers: an extension that makes a RectTransform fill its parent with identity
 * position, rotation and scale, and a factory that creates a named GameObject carrying a
 * PumpBehaviour component.
 */
using Framework.Common;
using UnityEngine;

namespace ClientFramework
{
    public static class GameObjectUtils
    {
        public static void StretchRectTransform(this RectTransform rectTransform)
        {
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
            rectTransform.localScale = Vector3.one;
            // Anchors at 0 and 1 with zero offsets make the rect match its parent's rect exactly.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
        }

        public static T CreateObject<T>(string name, Transform parent = null) where T : PumpBehaviour
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                // With worldPositionStays set to false, the new object keeps its local transform
                // values instead of having them adjusted to hold its world position.
                go.transform.SetParent(parent, false);
            }
            return go.AddComponent<T>();
        }
    }
}
