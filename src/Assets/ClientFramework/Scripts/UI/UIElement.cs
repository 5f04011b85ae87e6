using ClientFramework.App;
using UnityEngine;

namespace ClientFramework.UI
{
    public class UIElement : PumpBehaviour
    {
        public RectTransform rectTransform
        {
            // The cast throws unless the object carries a RectTransform.
            get { return (RectTransform) transform; }
        }

        // A copy of the prefab under the parent; initialized now or by its owner later, shown or hidden.
        public static T Create<T>(string prefabPath, Transform parent, bool initialize, bool show) where T : UIElement
        {
            var go = Instantiate(PrefabCache.Instance.GetPrefab(prefabPath));
            // Deactivated before T is added, so T's Awake and OnEnable wait until the object is
            // shown, which is after Initialize.
            go.SetActive(false);
            go.transform.SetParent(parent, false);

            var element = go.AddComponent<T>();
            if (initialize)
            {
                element.Initialize();
            }

            go.SetActive(show);
            return element;
        }
    }
}
