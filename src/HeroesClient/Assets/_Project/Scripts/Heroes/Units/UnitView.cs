/*
 * Visual state of one battle unit. Initialize copies the id, owner, type, position, health and
 * damage from UnitData, takes the Animator on the first child, and creates a UnitUI overlay on the
 * scene UI layer that follows this object. Damage lowers the stored health and refreshes the
 * overlay, and Dispose disposes the overlay.
 */
using ClientFramework;
using ClientFramework.UI;
using Framework.GameCore.Data;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Static;
using UnityEngine;

namespace GameVis.Heroes.Units
{
    public class UnitView : PumpBehaviour
    {
        public int unitId;
        public int playerId;
        public UnitType type;
        public HexPositionData position;
        public float health;
        public float damagePower;
        public bool hasTurned;

        private GameVisualization _gameVisualization;
        public Animator animator;
        private UnitUI _ui;

        public void Initialize(UnitData unitData, GameVisualization gameVisualization)
        {
            _gameVisualization = gameVisualization;

            // The model is expected as child 0; a unit prefab with no children makes GetChild
            // throw.
            animator = transform.GetChild(0).GetComponent<Animator>();

            unitId = unitData.id;
            playerId = unitData.playerId;
            type = _gameVisualization.staticData.GetUnitType(unitData.typeId);
            position = unitData.position.MakeClone();
            health = unitData.health;
            damagePower = unitData.damagePower;
            // Units start marked as having turned; UnitViewManager.OnRoundStarted clears the mark
            // on all units.
            hasTurned = true;

            _ui = UIElement.Create<UnitUI>("Heroes/UI/UnitUI", AppUI.instance.GetLayer(UILayer.SceneUI), true, true);
            _ui.target = gameObject;
            _ui.attack.text = damagePower.ToString();
            _ui.health.text = health.ToString();
        }

        public void Damage(float damage)
        {
            Debug.Log("Damage " + unitId + " " + damage);

            health -= damage;
            // Health is clamped at zero; for example, health 10 and damage 15 leave 0, not -5.
            if (health < 0) health = 0;

            _ui.health.text = health.ToString();
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            _gameVisualization = null;

            if (_ui != null) _ui.Dispose();
            _ui = null;

            base.Dispose();
        }
    }
}
