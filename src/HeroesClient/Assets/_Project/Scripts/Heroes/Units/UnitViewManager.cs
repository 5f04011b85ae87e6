/*
 * Keeps the UnitView of every unit, keyed by unit id. CreateUnit instantiates the unit's prefab at
 * its hex cell, facing its direction, and registers the view. Lookups go by id or by cell.
 * OnRoundStarted resets the per-round turn flag, and Dispose disposes every view the manager still
 * holds.
 */
using System.Collections.Generic;
using ClientFramework;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Games.Heroes.Core.Data;
using UnityEngine;

namespace GameVis.Heroes.Units
{
    public class UnitViewManager : PumpBehaviour
    {
        public GameVisualization gameVisualization;
        public Transform itemContainer;
        public Dictionary<int, UnitView> items = new Dictionary<int, UnitView>();

        public UnitView CreateUnit(UnitData unitData)
        {
            Vector3 position = VisUtils.GetCellViewPosition(unitData.position.ToCellPoint());

            // The prefab is found by unit type id under the unit prefabs folder.
            var unitGo = (GameObject) Instantiate(Resources.Load("Heroes/Units/Prefabs/" + unitData.typeId));
            unitGo.name = unitData.typeId + " " + unitData.id;

            // The world position is set after parenting, so the unit lands on its cell whatever
            // transform the container has.
            unitGo.transform.parent = itemContainer;
            unitGo.transform.position = position;
            unitGo.transform.rotation = VisUtils.HexDirectionToQuaternion(unitData.position.direction);

            var unitView = unitGo.AddComponent<UnitView>();
            unitView.Initialize(unitData, gameVisualization);

            // Dictionary.Add throws on a unit id that is already registered.
            items.Add(unitData.id, unitView);

            return unitView;
        }

        public void RemoveUnit(UnitView unitView, bool dispose)
        {
            items.Remove(unitView.unitId);

            // With dispose false, the view is only unregistered and the caller keeps ownership of
            // it.
            if (dispose) unitView.Dispose();
        }

        public UnitView GetUnitView(int unitId)
        {
            if (!items.ContainsKey(unitId)) return null;
            return items[unitId];
        }

        public UnitView GetUnitViewAt(CellPoint cellPoint)
        {
            foreach (var unitView in items.Values)
            {
                // Only x and z are compared, so direction is ignored; if two views share a cell,
                // the one met first in dictionary order is returned.
                if (unitView.position.x == cellPoint.x && unitView.position.z == cellPoint.z) return unitView;
            }
            return null;
        }

        public void OnRoundStarted(RoundStartedGameEvent gameEvent)
        {
            foreach (var unitView in items.Values)
            {
                unitView.hasTurned = false;
            }
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            foreach (var unitView in items.Values)
            {
                unitView.Dispose();
            }
            items.Clear();
            gameVisualization = null;
            itemContainer = null;
            base.Dispose();
        }
    }
}
