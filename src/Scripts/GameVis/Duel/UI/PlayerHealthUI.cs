/*
 * Shows a player's health as a row of heart objects under this UI element. Init rebuilds one heart
 * per point of maximum health from the Duel/UI/Health prefab. SetHealth then shows the "Full"
 * child on the first hearts, up to the health value, and hides it on the rest.
 */
using System.Collections.Generic;
using ClientFramework.UI;
using UnityEngine;

namespace Assets.Scripts.GameVis.Duel.UI
{
    public class PlayerHealthUI : UIElement
    {
        private readonly List<GameObject> _hearts = new List<GameObject>();

        protected override void Awake()
        {
            base.Awake();
            _dontDestroyOnDispose = true;
            Initialize();
        }

        public void Init(int maxHealth)
        {
            // Clearing first lets Init be called again without the hearts piling up.
            Clear();

            for (int i = 0; i < maxHealth; ++i)
            {
                var prefab = Resources.Load<GameObject>("Duel/UI/Health");
                var heartGameObject = Object.Instantiate(prefab);
                heartGameObject.transform.parent = rectTransform;
                // Reparenting with transform.parent keeps the world scale, so the local scale is
                // reset to one to keep the prefab's size inside the panel.
                heartGameObject.transform.localScale = Vector3.one;
                _hearts.Add(heartGameObject);
            }
        }

        public void SetHealth(int health)
        {
            var index = 0;
            foreach (var heart in _hearts)
            {
                // Example: with 5 hearts and health 3, hearts 0 to 2 show Full and hearts 3 and 4
                // hide it. Health at or above the heart count shows all of them, and zero or less
                // hides all.
                heart.transform.Find("Full").gameObject.SetActive((index < health));
                index++;
            }
        }

        public void Clear()
        {
            foreach (var heart in _hearts)
                Object.Destroy(heart);
            _hearts.Clear();
        }

        public override void Dispose()
        {
            if (isDisposed)
                return;

            Clear();

            base.Dispose();
        }
    }
}
