/*
 * Shows a unit type as a card. The parameterless Initialize finds the label, avatar and highlight
 * children. Initialize(UnitType) records the type id, runs that lookup, and fills the texts and
 * the icon.
 */
using ClientFramework.UI;
using Games.Heroes.Core.Data.Static;
using UnityEngine;
using UnityEngine.UI;

namespace GameVis.Heroes.UI
{
    public class UnitCardView : UIElement
    {
        public string unitTypeId;

        public Text nameLabel;
        public Text damageLabel;
        public Text healthLabel;
        public Image avatarImage;
        public GameObject highlight;

        protected override bool Initialize()
        {
            if (!base.Initialize()) return false;

            // The TypeName child is optional; when it is absent, nameLabel stays null and no name
            // is shown. The other children are required, and a missing one makes the lookup throw.
            var child = transform.Find("TypeName");
            if (child != null)
            {
                nameLabel = child.GetComponent<Text>();
            }

            damageLabel = transform.Find("Damage/Value").GetComponent<Text>();
            healthLabel = transform.Find("Health/Value").GetComponent<Text>();
            highlight = transform.FindChild("Highlight").gameObject;
            highlight.SetActive(false);
            avatarImage = transform.Find("Avatar").GetComponent<Image>();

            return true;
        }

        public void Initialize(UnitType unitType)
        {
            // The id is kept on the card and also forms the avatar path below.
            unitTypeId = unitType.id;
            Initialize();
            if (nameLabel != null)
            {
                nameLabel.text = unitType.screenName;
            }
            damageLabel.text = unitType.damagePower.ToString();
            healthLabel.text = unitType.health.ToString();
            // A missing sprite at this path leaves the image with a null sprite, but the avatar
            // object is still activated.
            avatarImage.sprite = Resources.Load<Sprite>("Heroes/Units/Icons/" + unitTypeId);
            avatarImage.gameObject.SetActive(true);
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            nameLabel = null;
            damageLabel = null;
            healthLabel = null;
            avatarImage = null;
            highlight = null;
            base.Dispose();
        }
    }
}
