/*
 * Contract for a hex map with X and Z cell counts and cell lookup by point.
 */
using Framework.GameCore.Data;

namespace Framework.GameCore.HexLib
{
    public interface IHexMap
    {
        int cellXCount { get; }
        int cellZCount { get; }

        IHexCell GetCell(CellPoint cellPoint);
    }
}
