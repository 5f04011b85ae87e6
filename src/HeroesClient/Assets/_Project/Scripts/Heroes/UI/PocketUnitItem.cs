/*
 * One card in the pocket units list. Init binds the card to a pocket unit, fills its labels and
 * icon from the unit type, and keeps a back reference to the owning panel; a left-button press on
 * the card is then forwarded to that panel's OnItemPress.
 */
using ClientFramework;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Static;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameVis.Heroes.UI
{
    public class PocketUnitItem : PumpBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// PocketUnitsPanel uses this id to find the card when removing it.
        /// </summary>
        public int pocketUnitId;
        public string unitTypeId;

        public Text nameLabel;
        public Text damageLabel;
        public Text healthLabel;
        public Image avatarImage;
        public GameObject highlight;

        public PocketUnitsPanel pocketUnitsPanel;

        public void Init(PocketUnit pocketUnit, UnitType unitType, PocketUnitsPanel pocketUnitsPanel)
        {
            this.pocketUnitsPanel = pocketUnitsPanel;

            pocketUnitId = pocketUnit.id;
            unitTypeId = pocketUnit.unitTypeId;

            nameLabel = transform.Find("TypeName").GetComponent<Text>();
            damageLabel = transform.Find("Damage/Value").GetComponent<Text>();
            healthLabel = transform.Find("Health/Value").GetComponent<Text>();
            highlight = transform.FindChild("Highlight").gameObject;
            // The highlight starts hidden on every card.
            highlight.SetActive(false);

            avatarImage = transform.Find("Avatar").GetComponent<Image>();
            // The icon path is built from the unit type id; if no sprite exists there,
            // Resources.Load returns null and the image gets no sprite.
            avatarImage.sprite = Resources.Load<Sprite>("Heroes/Units/Icons/" + unitTypeId);
            avatarImage.gameObject.SetActive(true);

            UpdateInfo(unitType);
        }

        private void UpdateInfo(UnitType unitType)
        {
            // The name label shows the type's screen name with the pocket unit id on a second
            // line; for example, the name Archer with id 7 gives Archer, then 7.
            nameLabel.text = unitType.screenName + "\n" + pocketUnitId;
            damageLabel.text = unitType.damagePower.ToString();
            healthLabel.text = unitType.health.ToString();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Input.GetMouseButton checks whether the left button is held during this press, so
            // right- and middle-button presses are ignored.
            if (!Input.GetMouseButton((int) MouseButton.Left))
            {
                return;
            }

            pocketUnitsPanel.OnItemPress(this);
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            pocketUnitsPanel = null;

            nameLabel = null;
            damageLabel = null;
            healthLabel = null;
            avatarImage = null;
            highlight = null;
            
            base.Dispose();
        }
    }
}
