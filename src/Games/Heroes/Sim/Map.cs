/*
 * Keeps the 8 by 7 hex grid of cells and records which unit stands on each cell, staying in step
 * with units through the simulation's event messenger. For an added or moved unit, any old cell is
 * cleared and the cell under its current position is written; for a removed unit, its cell is
 * cleared. GetCell maps a cell point to its cell, or to null when the point lies off the board.
 * Dispose unsubscribes the three listeners.
 */
using System;
using System.Collections.Generic;
using Framework.Common;
using Framework.GameCore.Data;
using Framework.GameCore.HexLib;
using Games.Heroes.Core;
using Games.Heroes.Sim.Events;

namespace Games.Heroes.Sim
{
    public class Map : IHexMap
    {
        public List<Cell> cells;
        
        public Map(GameSimulation simulation)
        {
            _simulation = simulation;

            // Cells are added row by row, with z as the outer loop and x as the inner one, which
            // is what makes the index formula in GetCell line up.
            cells = new List<Cell>(cellZCount*cellXCount);
            for (int z = 0; z < cellZCount; z++)
            {
                for (int x = 0; x < cellXCount; x++)
                {
                    cells.Add(new Cell(x, z));
                }
            }
            
            // Runs as a separate pass after all cells exist, so the map handed to each cell
            // already holds every cell when its neighbours are found.
            foreach (Cell cell in cells)
            {
                cell.Initialize(this);
            }

            _simulation.eventMessenger.AddListener((int) UnitEvents.UnitAdded, OnUnitAddedEvent);
            _simulation.eventMessenger.AddListener((int) UnitEvents.UnitRemoved, OnUnitRemovedEvent);
            _simulation.eventMessenger.AddListener((int) UnitEvents.UnitMoved, OnUnitMovedEvent);
        }

        public int cellXCount { get { return MagicNumbers.cellXCount; } }
        public int cellZCount { get { return MagicNumbers.cellZCount; } }

        public IHexCell GetCell(CellPoint cellPoint)
        {
            if (cellPoint.x < 0 || cellPoint.x >= cellXCount || cellPoint.z < 0 || cellPoint.z >= cellZCount)
            {
                return null;
            }

            // Example: point (3, 2) gives 3 + 2 * 8 = 19, the fourth cell of the third row.
            int index = cellPoint.x + cellPoint.z * cellXCount;
            
            return cells[index];
        }

        /// <summary>
        /// Linear scan of all 56 cells. It returns the first cell holding the unit's id, or null if
        /// there is none.
        /// </summary>
        private Cell FindCellWithUnit(Unit unit)
        {
            foreach (Cell cell in cells)
            {
                if (cell.unitId == unit.id)
                {
                    return cell;
                }
            }

            return null;
        }
        
        private void OnUnitAddedEvent(IEvent @event)
        {
            UnitEvent unitEvent = (UnitEvent) @event;
            Unit unit = _simulation.unitManager.units[unitEvent.unitId];
            RegisterUnit(unit);
        }

        private void OnUnitRemovedEvent(IEvent @event)
        {
            UnitEvent unitEvent = (UnitEvent) @event;
            Unit unit = _simulation.unitManager.units[unitEvent.unitId];
            UnregisterUnit(unit);
        }
        
        private void OnUnitMovedEvent(IEvent @event)
        {
            UnitEvent unitMovedEvent = (UnitEvent) @event;
            Unit unit = _simulation.unitManager.units[unitMovedEvent.unitId];
            // The position carried by the event is not read; the unit's own current position is
            // used instead.
            RegisterUnit(unit);
        }

        /// <summary>
        /// Clearing the old cell first means a moved unit never occupies two cells. The unit's
        /// position must lie on the board.
        /// </summary>
        private void RegisterUnit(Unit unit)
        {
            UnregisterUnit(unit);

            Cell cell = (Cell) GetCell(unit.position.ToCellPoint());
            cell.unitId = unit.id;
        }

        private void UnregisterUnit(Unit unit)
        {
            Cell cell = FindCellWithUnit(unit);
            if (cell != null)
            {
                cell.unitId = 0;
            }
        }
        
        //=====================================================================
        //--- IDisposable ---

        public void Dispose()
        {
            _simulation.eventMessenger.RemoveListener((int) UnitEvents.UnitAdded, OnUnitAddedEvent);
            _simulation.eventMessenger.RemoveListener((int) UnitEvents.UnitRemoved, OnUnitRemovedEvent);
            _simulation.eventMessenger.RemoveListener((int) UnitEvents.UnitMoved, OnUnitMovedEvent);
            
            _simulation = null;
        }

        //=====================================================================

        private GameSimulation _simulation;
    }
}
