/*
 * Unity component that builds a hex grid on Awake and shows pathfinding results on click. Cells
 * are created row by row and stored in one list, so GetCell can index it as x + z * cellXCount. A
 * left mouse release raycasts against layer 20; hitting a cell resets all cells, tints the clicked
 * one, and colours and numbers the path found toward a fixed cell.
 */
using System.Collections.Generic;
using ClientFramework;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.HexLib;
using UnityEngine;
using GameVis.Heroes;

namespace HexTest
{
    public class HexMap : MonoBehaviour, IHexMap
    {
        public GameObject cellPrefab;

        public GameObject cellUIPrefab;

        private List<HexCell> _cells = new List<HexCell>();

        public int cellXCount { get { return Games.Heroes.Core.MagicNumbers.cellXCount; } }

        public int cellZCount { get { return Games.Heroes.Core.MagicNumbers.cellZCount; } }

        private static float maxCastDistance = 1000f;

        public IHexCell GetCell(CellPoint cellPoint)
        {
            // Out-of-range points return null rather than throwing.
            if (cellPoint.x < 0 || cellPoint.x >= cellXCount
                || cellPoint.z < 0 || cellPoint.z >= cellZCount)
            {
                return null;
            }
            // Row-major index: with a cellXCount of 8, point (3, 2) maps to 3 + 2 * 8 = 19.
            var index = cellPoint.x + cellPoint.z * cellXCount;
            return _cells[index];
        }

        public void Initialize()
        {
            var canvas = GameObject.Find("Canvas");
            // The argument is only an initial capacity; the loops below add cellXCount *
            // cellZCount cells.
            _cells = new List<HexCell>(56);
            // z outer and x inner must match the index formula used by GetCell.
            for (int z = 0; z < cellZCount; z++)
            {
                for (int x = 0; x < cellXCount; x++)
                {
                    GameObject cellGO = Instantiate(cellPrefab);
                    cellGO.name = "Cell " + x + " " + z;
                    cellGO.transform.localScale = Vector3.one * VisUtils.cellScale;
                    cellGO.transform.position = VisUtils.GetCellViewPosition(x, z);
                    cellGO.transform.SetParent(transform);

                    HexCell cell = cellGO.AddComponent<HexCell>();
                    cell.x = x;
                    cell.z = z;

                    // The variable is reused for the label object, which is parented to the Canvas
                    // found by name rather than to the map.
                    cellGO = Instantiate(cellUIPrefab);
                    cellGO.name = "Cell " + x + " " + z;
                    cellGO.transform.SetParent(canvas.transform);

                    HexCellUI cellUI = cellGO.AddComponent<HexCellUI>();
                    cellUI.text = cellGO.GetComponent<UnityEngine.UI.Text>();

                    cell.ui = cellUI;

                    _cells.Add(cell);
                }
            }

            // Neighbours are resolved only after every cell is in _cells, so lookups through this
            // map can reach any cell.
            foreach (var cell in _cells)
            {
                cell.Initialize(this);
            }
        }

        void Awake()
        {
            Initialize();
        }

        void Update()
        {
            if (Input.GetMouseButtonUp((int) MouseButton.Left))
            {
                RaycastHit hit;
                GameObject go;
                // 1 << 20 is a layer mask selecting only layer 20.
                if (Cast(out hit, out go, 1 << 20))
                {
                    var cell = go.GetComponent<HexCell>();
                    if (cell != null)
                    {
                        Debug.Log("Click on cell " + go.name);
                        OnCellClick(cell.GetCellPoint());
                    }
                }
            }
        }

        private void OnCellClick(CellPoint cellPoint)
        {
            var cell = (HexCell) GetCell(cellPoint);
            // Builds the path map from the clicked cell facing E, then every cell is reset to
            // translucent black with its coordinate label before new colours are applied.
            var pathMap = HexUtils.CalculatePathMap(new HexPositionData(cellPoint, HexDirection.E), 4, this);

            foreach (var mapCell in _cells)
            {
                mapCell.SetColor(new Color(0, 0, 0, 0.5f));
                mapCell.ui.text.text = mapCell.GetCellPoint().ToString();
            }

            cell.SetColor(new Color(1, 0, 0, 0.5f));

            // The target is fixed at (4, 5); if no path reaches it, only the reset and the red
            // clicked cell remain.
            var path = pathMap.FindPath(new CellPoint(4, 5));
            if (path == null)
            {
                return;
            }

            // Each path cell is tinted blue and labelled with its step index; this runs after the
            // red tint, so a path entry for the clicked cell would turn it blue.
            for (int i = 0; i < path.Count; i++)
            {
                var pointData = path[i];
                var pathCell = (HexCell) GetCell(pointData.ToCellPoint());
                pathCell.SetColor(new Color(0, 0, 1, 0.5f));
                pathCell.ui.text.text = i.ToString();
            }
        }

        private static bool Cast(out RaycastHit hit, out GameObject go, int mask)
        {
            go = null;
            // Casts from the main camera through the mouse position, up to maxCastDistance units.
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, maxCastDistance, mask))
            {
                go = hit.transform.gameObject;
                return true;
            }
            return false;
        }
    }
}
