/*
 * Builds and owns the grid of cell views and recolours them for the current interaction.
 * Initialize creates cellXCount by cellZCount cells row by row, so the cell at (x, z) sits at
 * index x + z * cellXCount, which GetCell relies on. Cells are initialized only after all of them
 * exist, so each neighbour lookup can reach every cell. The three Set…HighlightMode methods
 * repaint every cell from the unit standing on it and the local player's id. The ally-turn mode
 * also uses a path map to mark reachable and attackable cells.
 */
using Framework.GameCore;
using Framework.GameCore.Data;
using System.Collections.Generic;
using UnityEngine;
using GameVis.Heroes.Units;

using ClientFramework;
using Framework.GameCore.HexLib;
using Games.Heroes.Core;

namespace GameVis.Heroes.Map
{
    public class MapView : PumpBehaviour, IHexMap
    {
        public int cellXCount { get { return MagicNumbers.cellXCount; } }
        public int cellZCount { get { return MagicNumbers.cellZCount; } }
        public List<CellView> cellViews { get; private set; }
        
        public GameVisualization gameVisualization { get; private set; }

        MapHighlightMode __highlightMode;
        public MapHighlightMode highlightMode
        {
            get
            {
                return __highlightMode;
            }
            private set
            {
                if (__highlightMode == value) return;
                __highlightMode = value;
                // The setter only records the mode; cell colours are changed by the
                // Set…HighlightMode methods.
                if (cellViews == null) return;
            }
        }

        public void Initialize(GameVisualization gameVisualization)
        {
            this.gameVisualization = gameVisualization;

            // The initial capacity is only a hint; the list grows if the grid holds more cells.
            cellViews = new List<CellView>(56);
            for (int i = 0; i < cellZCount; i++)
            {
                for (int j = 0; j < cellXCount; j++)
                {
                    GameObject cellGO = GameObject.Instantiate(Resources.Load<GameObject>("Heroes/Cell"));
                    // Names each cell "Cell x z", with the column first.
                    cellGO.name = "Cell " + j + " " + i;
                    cellGO.transform.localScale = Vector3.one * VisUtils.cellScale;

                    cellGO.transform.position = VisUtils.GetCellViewPosition(j, i);
                    cellGO.transform.SetParent(this.transform);
                    CellView cellView = cellGO.AddComponent<CellView>();
                    cellView.x = j;
                    cellView.z = i;
                    cellViews.Add(cellView);
                }
            }

            foreach (var cellView in cellViews)
            {
                // Runs as a second pass because neighbour lookup needs every cell to exist
                // already.
                cellView.Initialize(this);
            }
        }

        public IHexCell GetCell(CellPoint cellPoint)
        {
            // Coordinates outside the grid return null; with a hypothetical cellXCount of 8, point
            // (3, 2) maps to index 3 + 2 * 8 = 19.
            if (cellPoint.x < 0 || cellPoint.x >= cellXCount || cellPoint.z < 0 || cellPoint.z >= cellZCount)
                return null;

            int index = cellPoint.x + (cellPoint.z) * cellXCount;
            return cellViews[index];
        }

        public void SetDefaultHighlightMode()
        {
            Debug.Log("SetDefaultHighlightMode");
            highlightMode = MapHighlightMode.Default;
            foreach (var cellView in cellViews)
            {
                UnitView unit = gameVisualization.unitViewManager.GetUnitViewAt(cellView.GetCellPoint());
                // Empty cells get the default colour, and enemy units are marked as such; for the
                // local player's units, the colour shows whether they have already acted.
                if (unit == null)
                {
                    cellView.highlightMode = CellHighlightMode.Default;
                }
                else if (unit.playerId == gameVisualization.appPlayerController.player.id)
                {
                    if (unit.hasTurned)
                    {
                        cellView.highlightMode = CellHighlightMode.InactiveAllyUnit;
                    }
                    else
                    {
                        cellView.highlightMode = CellHighlightMode.AllyUnit;
                    }
                }
                else
                {
                    cellView.highlightMode = CellHighlightMode.EnemyUnit;
                }
            }
        }

        public void SetAllyUnitTurnHighlightMode(int unitId, PathMap pathMap, int maxMovesWithAttack, int attackRange)
        {
            Debug.Log("SetAllyUnitTurnHighlightMode " + unitId);
            highlightMode = MapHighlightMode.AllyUnitTurn;
            foreach (var cellView in cellViews)
            {
                CellPoint pos = cellView.GetCellPoint();
                UnitView unit = gameVisualization.unitViewManager.GetUnitViewAt(pos);

                PathCell pathCell = (PathCell)pathMap.GetCell(pos);

                // A positive distance marks a reachable cell. With maxMovesWithAttack 3, distance
                // 2 gets AvailableToMove (move and still attack) and distance 5 gets
                // AvailableToMoveOnly.
                if (pathCell.distance > 0)
                {
                    if (pathCell.distance > maxMovesWithAttack)
                    {
                        cellView.highlightMode = CellHighlightMode.AvailableToMoveOnly;
                    }
                    else
                    {
                        cellView.highlightMode = CellHighlightMode.AvailableToMove;
                    }
                }
                else
                {
                    cellView.highlightMode = CellHighlightMode.Default;
                }

                // For occupied cells, the unit colour below overrides the path colour just set.
                if (unit == null)
                {
                    continue;
                }

                if (unit.playerId == gameVisualization.appPlayerController.player.id)
                {
                    if (unit.unitId == unitId)
                    {
                        cellView.highlightMode = CellHighlightMode.CurrentAllyUnit;
                    }
                    else if (unit.hasTurned)
                    {
                        cellView.highlightMode = CellHighlightMode.InactiveAllyUnit;
                    }
                    else
                    {
                        cellView.highlightMode = CellHighlightMode.AllyUnit;
                    }
                }
                else
                {
                    // An enemy is attackable when some reachable cell within maxMovesWithAttack
                    // moves lies within attackRange of it.
                    PathCell targetCell = HexUtils.FindNearestAvailableCell(pathMap, pos, maxMovesWithAttack, attackRange);
                    if (targetCell != null)
                    {
                        cellView.highlightMode = CellHighlightMode.AvailableToAttack;
                    }
                    else
                    {
                        cellView.highlightMode = CellHighlightMode.EnemyUnit;
                    }
                }
            }
        }

        public void SetUnitPlacementHighlightMode()
        {
            highlightMode = MapHighlightMode.UnitPlacement;
            foreach (var cellView in cellViews)
            {
                UnitView unit = gameVisualization.unitViewManager.GetUnitViewAt(cellView.GetCellPoint());

                if (unit == null)
                {
                    cellView.highlightMode = CellHighlightMode.Default;
                }
                else if (unit.playerId != gameVisualization.appPlayerController.player.id)
                {
                    cellView.highlightMode = CellHighlightMode.EnemyUnit;
                }
                else if (unit.hasTurned)
                {
                    cellView.highlightMode = CellHighlightMode.InactiveAllyUnit;
                }
                else
                {
                    cellView.highlightMode = CellHighlightMode.AllyUnit;
                }
            }

            // The placement zone is column 0 for the left player and column 7 for anyone else.
            int xPlacementZone = (gameVisualization.appPlayerController.player.id == MagicNumbers.leftPlayerId) ? 0 : 7;

            for (int i = 0; i < cellZCount; i++)
            {
                CellPoint pos = new CellPoint(xPlacementZone, i);
                UnitView unit = gameVisualization.unitViewManager.GetUnitViewAt(pos);
        
                // Only empty cells in the placement column become AvailableToMove; occupied ones
                // keep their unit colour.
                if (unit == null)
                {
                    CellView cell = (CellView)GetCell(pos);
                    cell.highlightMode = CellHighlightMode.AvailableToMove;
                }
            }
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            if (cellViews != null)
            {
                // Each cell is disposed before the list is cleared, so every cell's material is
                // released.
                foreach (var cellView in cellViews)
                {
                    cellView.Dispose();
                }
                cellViews.Clear();
            }

            gameVisualization = null;

            base.Dispose();
        }
    }
}
