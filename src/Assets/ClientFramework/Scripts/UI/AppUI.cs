/*
 * Gives UI code one parent transform per UILayer under the application's canvas. GetLayer creates
 * a layer's GameObject on first request and caches it in a map sorted by UILayer. After each
 * creation it reorders the canvas children.
 */
using System.Collections.Generic;
using ClientFramework.App;
using UnityEngine;

namespace ClientFramework.UI
{
    // The canvas' layers, one child each, made when first asked for and kept in the order of their UILayer values.
    public class AppUI
    {
        private static AppUI _instance;

        private readonly SortedDictionary<UILayer, RectTransform> _layers = new SortedDictionary<UILayer, RectTransform>();

        public static AppUI instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AppUI();
                }
                return _instance;
            }
        }

        public RectTransform GetLayer(UILayer layer)
        {
            RectTransform result;
            // A destroyed layer compares equal to null through Unity's overloaded ==, so it is
            // made again instead of returned.
            if (_layers.TryGetValue(layer, out result) && result != null)
            {
                return result;
            }

            var go = new GameObject(layer.ToString());
            result = go.AddComponent<RectTransform>();
            result.SetParent(ClientApplication.instance.canvasController.transform, false);
            result.StretchRectTransform();
            _layers[layer] = result;

            // Moving each layer last in ascending key order leaves the highest UILayer drawn over
            // the others.
            foreach (var layerTransform in _layers.Values)
            {
                layerTransform.SetAsLastSibling();
            }
            return result;
        }
    }
}
