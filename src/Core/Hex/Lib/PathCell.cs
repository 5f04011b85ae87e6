/*
 * One cell of a path map, holding a fixed position, a free flag, the neighbour links filled by
 * Initialize, and the step counts that CalculatePathMap writes.
 */
using System.Collections.Generic;
using System.Linq;
using Framework.GameCore.Data;

namespace Framework.GameCore.HexLib
{
    public class PathCell : IHexCell
    {
        private CellPoint _cellPoint;

        public int distance = -1;
        public int nearestNeighbourDistance = -1;

        public PathCell(CellPoint cellPoint, bool isFree)
        {
            this.isFree = isFree;
            _cellPoint = cellPoint.MakeClone();
        }

        public bool isFree { get; private set; }
        public List<IHexCell> allNeighbours { get; private set; }

        public IEnumerable<IHexCell> passableNeighbours
        {
            get { return allNeighbours.Where(o => o != null && o.isFree); }
        }

        /// <summary>
        /// Must run before allNeighbours or passableNeighbours is read, because until then the list
        /// is null.
        /// </summary>
        public void Initialize(IHexMap map)
        {
            allNeighbours = HexUtils.FindCellNeighbours(GetCellPoint(), map);
        }

        /// <summary>
        /// Returns a copy, so editing it leaves the cell's position unchanged.
        /// </summary>
        public CellPoint GetCellPoint()
        {
            return _cellPoint.MakeClone();
        }
    }
}
