/*
 * Text panel describing one unit. Awake looks up seven labels by child name and hides the panel.
 * UpdateInfo rewrites every label from a UnitView: the id, current damage and health come from the
 * view, and the range, action points and costs come from its unit type.
 */
using ClientFramework;
using GameVis.Heroes.Units;
using UnityEngine.UI;

namespace GameVis.Heroes.UI
{
    public class UnitInfoPanel : PumpBehaviour
    {
        public Text unitIdText;
        public Text unitTypeText;
        public Text damageAndRangeText;
        public Text healthText;
        public Text actionPointsText;
        public Text attackCostText;
        public Text moveCostText;

        protected override void Awake()
        {
            base.Awake();
            // Initialize is called from Awake because BattleScreen adds this panel with
            // AddComponent, so it is set up as soon as it exists.
            _dontDestroyOnDispose = true;
            Initialize();
        }

        protected override bool Initialize()
        {
            if (!base.Initialize()) return false;

            unitIdText = transform.FindChild("ID").GetComponent<Text>();
            unitTypeText = transform.FindChild("Name").GetComponent<Text>();
            damageAndRangeText = transform.FindChild("DamageAndRange").GetComponent<Text>();
            healthText = transform.FindChild("Health").GetComponent<Text>();
            actionPointsText = transform.FindChild("ActionPoints").GetComponent<Text>();
            attackCostText = transform.FindChild("AttackCost").GetComponent<Text>();
            moveCostText = transform.FindChild("MoveCost").GetComponent<Text>();
            
            // The panel hides itself at the end of setup, and UpdateInfo does not show it again.
            gameObject.SetActive(false);

            return true;
        }

        public void UpdateInfo(UnitView unitView)
        {
            unitIdText.text = unitView.unitId.ToString();
            unitTypeText.text = unitView.type.id;
            // For example, damagePower 12 and attackRange 3 give Damage/Range:12/3. damagePower is
            // a float, so a fractional value prints with its decimals.
            damageAndRangeText.text = "Damage/Range:" + unitView.damagePower + "/" + unitView.type.attackRange;
            healthText.text = "Health:" + unitView.health;
            actionPointsText.text = "AP:" + unitView.type.actionPoints;
            attackCostText.text = "Attack cost:" + unitView.type.attackCost;
            moveCostText.text = "Move cost:" + unitView.type.moveCost;
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            unitIdText = null;
            unitTypeText = null;
            damageAndRangeText = null;
            healthText = null;
            actionPointsText = null;
            attackCostText = null;
            moveCostText = null;
            base.Dispose();
        }
    }
}
