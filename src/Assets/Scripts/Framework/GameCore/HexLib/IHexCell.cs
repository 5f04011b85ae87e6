/*
 * Contract for a hex grid cell: occupancy, all neighbours, passable neighbours and coordinates;
 * HexCell implements it.
 */
using System.Collections.Generic;
using Framework.GameCore.Data;

namespace Framework.GameCore.HexLib
{
    public interface IHexCell
    {
        bool isFree { get; }

        List<IHexCell> allNeighbours { get; }

        IEnumerable<IHexCell> passableNeighbours { get; }

        CellPoint GetCellPoint();
    }
}
