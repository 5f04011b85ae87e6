/*
 * Small screen-space pair of labels for a unit: Initialize finds the damage and health texts, and
 * Update moves the element each frame to the screen point of its target object as seen by the main
 * camera.
 */
using ClientFramework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameVis.Heroes.Units
{
    public class UnitUI : UIElement
    {
        public Text attack;
        public Text health;

        public GameObject target;

        protected override bool Initialize()
        {
            if (!base.Initialize()) return false;

            attack = rectTransform.FindChild("Damage/Value").GetComponent<Text>();
            health = rectTransform.FindChild("Health/Value").GetComponent<Text>();

            return true;
        }

        protected override void Update()
        {
            // With no target, the element stays where it was.
            if (target != null)
            {
                transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, target.transform.position);
            }
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            attack = null;
            health = null;

            target = null;

            base.Dispose();
        }
    }
}
