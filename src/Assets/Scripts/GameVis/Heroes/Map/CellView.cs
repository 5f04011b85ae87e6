/*
 * Represents one hex cell of the map. It holds the cell's grid coordinates, colours its marker
 * material by highlight mode, and reports whether a unit stands on it. Occupancy is not stored:
 * unitId asks the unit view manager for the unit at this cell on every read. Initialize(MapView)
 * must run after all cells exist, because it finds neighbours through the map.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using GameVis.Heroes.Units;
using System.Collections.Generic;
using Framework.GameCore.HexLib;
using Framework.GameCore.Data;

using ClientFramework;

namespace GameVis.Heroes.Map
{
    public class CellView : PumpBehaviour, IHexCell
    {
        MapView _map;
        /// <summary>
        /// Per-instance copy of the marker material obtained from renderer.material; Dispose
        /// destroys it.
        /// </summary>
        Material _rendererMaterial;

        CellHighlightMode __highlightMode;

        public CellHighlightMode highlightMode
        {
            get
            {
                return __highlightMode;
            }
            set
            {
                // Unchanged modes return early, so the material colour is written only when the
                // mode actually changes.
                if (__highlightMode == value) return;
                __highlightMode = value;
                _rendererMaterial.color = VisUtils.cellColors[__highlightMode];
            }
        }

        public int x { get; set; }
        public int z { get; set; }

        public int unitId
        {
            get
            {
                // Zero means no unit, and it is also returned before Initialize has set the map.
                if (_map == null) return 0;
                UnitView unit = _map.gameVisualization.unitViewManager.GetUnitViewAt(GetCellPoint());
                return unit != null ? unit.unitId : 0;
            }
        }

        public bool isFree
        {
            get
            {
                return unitId == 0;
            }
        }

        public Framework.GameCore.Data.CellPoint GetCellPoint()
        {
            return new CellPoint(x, z);
        }

        public List<IHexCell> allNeighbours { get; set; }
        public IEnumerable<IHexCell> passableNeighbours
        {
            get
            {
                // Evaluated lazily, so occupancy is re-checked each time the sequence is
                // enumerated.
                return allNeighbours.Where(o => o.isFree);
            }
        }

        public void Initialize(MapView mapView)
        {
            // If base initialization fails, the map and the neighbour list stay unset.
            if (!Initialize())
            {
                return;
            }

            // The map must be set before the neighbour lookup below, which queries cells through
            // it.
            _map = mapView;

            allNeighbours = HexUtils.FindCellNeighbours(GetCellPoint(), _map);
        }

        protected override bool Initialize()
        {
            if (!base.Initialize())
            {
                return false;
            }

            // The marker is expected as a child object named "Marker" carrying a MeshRenderer.
            MeshRenderer rend = gameObject.transform.FindChild("Marker").GetComponent<MeshRenderer>();
            _rendererMaterial = rend.material;
            return true;
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            _map = null;
            allNeighbours = null;
            Destroy(_rendererMaterial);
            _rendererMaterial = null;

            base.Dispose();
        }

    }
}
