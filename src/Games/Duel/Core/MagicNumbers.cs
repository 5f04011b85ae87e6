/*
 * Fixed settings for the duel board, plus conversions between cell coordinates and ids. Cells are
 * numbered row by row as x + z * cellXCount, so on the 3x3 board (2,1) is id 5 and id 7 is (1,2).
 */
using System.Collections.Generic;
using Framework.GameCore.Data;

namespace Games.Duel.Core
{
	public class MagicNumbers
    {
		public const int cellXCount = 3;
        public const int cellZCount = 3;
        public const int leftPlayerId = 1;
        public const int rightPlayerId = 2;
		public const int maxTimeoutSkipTurns = 3;
        public const int maxPlayerHealth = 3;

        public static readonly string gameType = "duel";

        /// <summary>
        /// For each cell id, lists the ids of cells sharing an edge with it; for example, centre
        /// cell 4 links to 1, 3, 5 and 7. The table is written for a 3x3 board, so changing the
        /// counts needs a new table.
        /// </summary>
        public static Dictionary<int, List<int>> cellNeighbours = new Dictionary<int, List<int>>()
        {
            { 0, new List<int> { 1, 3 } },
            { 1, new List<int> { 0, 2, 4 } },
            { 2, new List<int> { 1, 5 } },
            { 3, new List<int> { 0, 4, 6 } },
            { 4, new List<int> { 1, 3, 5, 7 } },
            { 5, new List<int> { 2, 4, 8 } },
            { 6, new List<int> { 3, 7 } },
            { 7, new List<int> { 4, 6, 8 } },
            { 8, new List<int> { 5, 7 } }
        };

        public static int PointToCellId(CellPoint point)
        {
            // Null input or a point off the board returns -1.
            if (point == null || point.x < 0 || point.x >= cellXCount || point.z < 0 || point.z >= cellZCount)
            {
                return -1;
            }

            return (point.x + point.z * cellXCount);
        }

        public static CellPoint CellIdToPoint(int cellId)
        {
            // Only ids 0 to 8 are valid on the 3x3 board. Any other id returns null.
            if (cellId < 0 || cellId >= (cellXCount * cellZCount))
            {
                return null;
            }

            return new CellPoint(cellId % cellXCount, cellId / cellXCount);
        }

        public static int GetOpponentPlayerId(int playerId)
        {
            // Any id other than leftPlayerId maps to leftPlayerId, including an invalid id.
            return (playerId == leftPlayerId) ? rightPlayerId : leftPlayerId;
        }
    }
}
