/*
 * One hex on the board, holding its coordinates, the id of the unit standing on it and its list of
 * neighbours. A unitId of 0 means the cell is free. The neighbours are looked up through the map
 * in Initialize, and passableNeighbours filters them by the free flag each time it is read.
 */
using System.Collections.Generic;
using System.Linq;
using Framework.GameCore.Data;
using Framework.GameCore.HexLib;

namespace Games.Heroes.Sim
{
    public class Cell : IHexCell
    {
        public Cell(int x, int z)
        {
            this.x = x;
            this.z = z;
        }

        public int x { get; set; }
        public int z { get; set; }

        public int unitId { get; set; }

        public bool isFree
        {
            // Only the stored id counts, so a cell that still holds the id of a dead unit reads as
            // occupied.
            get { return unitId == 0; }
        }

        public List<IHexCell> allNeighbours { get; set; }

        public IEnumerable<IHexCell> passableNeighbours
        {
            get { return allNeighbours.Where(o => o.isFree); }
        }

        //=====================================================================

        public CellPoint GetCellPoint()
        {
            return new CellPoint(x, z);
        }

        //=====================================================================

        private Map _map;

        public void Initialize(Map map)
        {
            _map = map;
            allNeighbours = HexUtils.FindCellNeighbours(GetCellPoint(), _map);
        }

        public void Dispose()
        {
            _map = null;
            allNeighbours = null;
        }
    }    
}
