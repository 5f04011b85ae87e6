/*
 * Checks hex distance, neighbour lookup, direction finding, path maps and path finding on the
 * Heroes map. Odd rows sit unshifted, so neighbour coordinates differ between even and odd rows.
 * Most path tests share one path map from (0,3) with range 2, where a unit on (1,3) blocks the
 * step east.
 */
using System;
using System.Linq;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.HexLib;
using Games.Heroes.Sim;
using Xunit;

namespace Hop.Tests
{
    /// <summary>HexUtils and PathMap on the Heroes 8x7 map (even rows shifted right).</summary>
    public class HexTests
    {
        private static Map NewMap()
        {
            return new GameSimulation("hex", Heroes.Data()).map;
        }

        private static CellPoint P(int x, int z)
        {
            return new CellPoint(x, z);
        }

        /// <summary>
        /// Reads the step count the path map stored for a cell; -1 marks a cell that is occupied or
        /// out of reach within range.
        /// </summary>
        private static int Dist(PathMap pathMap, int x, int z)
        {
            return ((PathCell) pathMap.GetCell(P(x, z))).distance;
        }

        /// <summary>From (0,3) with range 2 while a unit stands on (1,3).</summary>
        private static PathMap BlockedPathMap()
        {
            var map = NewMap();
            ((Cell) map.GetCell(P(1, 3))).unitId = 9;
            return HexUtils.CalculatePathMap(new HexPositionData(0, 3, HexDirection.E), 2, map);
        }

        [Fact]
        public void DistanceCountsHexSteps()
        {
            Assert.Equal(0, HexUtils.Distance(P(3, 3), P(3, 3)));
            // From (3,3) the upper-right neighbour is (3,2) on the shifted row, and one step east
            // of it is (4,2), so the distance is 2.
            Assert.Equal(1, HexUtils.Distance(P(3, 3), P(2, 2)));
            Assert.Equal(2, HexUtils.Distance(P(3, 3), P(4, 2)));
            Assert.Equal(2, HexUtils.Distance(P(0, 0), P(0, 2)));
            Assert.Equal(7, HexUtils.Distance(P(0, 0), P(7, 0)));
            // Six down-right steps from (0,0) move x by 3 and reach (3,6); four steps east then
            // reach (7,6), for 10 in all.
            Assert.Equal(10, HexUtils.Distance(P(0, 0), P(7, 6)));
            Assert.Equal(10, HexUtils.Distance(P(7, 6), P(0, 0)));
        }

        [Fact]
        public void NeighboursComeInDirectionOrderWithNullsOffTheMap()
        {
            var map = NewMap();
            Func<int, int, CellPoint[]> neighbours = (x, z) => HexUtils.FindCellNeighbours(P(x, z), map)
                .Select(c => c == null ? null : c.GetCellPoint()).ToArray();

            // Neighbours run clockwise from upper-right: upper-right, right, lower-right,
            // lower-left, left, upper-left. A neighbour that would fall off the map is null.
            Assert.Equal(new[] { P(3, 2), P(4, 3), P(3, 4), P(2, 4), P(2, 3), P(2, 2) }, neighbours(3, 3));
            Assert.Equal(new[] { null, P(1, 0), P(1, 1), P(0, 1), null, null }, neighbours(0, 0));
            Assert.Equal(new[] { P(0, 2), P(1, 3), P(0, 4), null, null, null }, neighbours(0, 3));
            Assert.Equal(new[] { null, null, null, null, P(6, 6), P(7, 5) }, neighbours(7, 6));
        }

        [Fact]
        public void ThePathMapCountsStepsAroundOccupiedCellsUpToItsRange()
        {
            var open = HexUtils.CalculatePathMap(new HexPositionData(0, 3, HexDirection.E), 2, NewMap());
            Assert.Equal(2, Dist(open, 2, 3));

            var pathMap = BlockedPathMap();

            Assert.Equal(0, Dist(pathMap, 0, 3));
            Assert.Equal(1, Dist(pathMap, 0, 2));
            Assert.Equal(1, Dist(pathMap, 0, 4));
            Assert.Equal(2, Dist(pathMap, 1, 1));
            Assert.Equal(-1, Dist(pathMap, 1, 3));
            Assert.False(pathMap.GetCell(P(1, 3)).isFree);
            // On the open map (2,3) is two steps away. With (1,3) occupied, the detour through
            // (0,2) and (1,2) needs three steps, beyond range 2, so it reads -1.
            Assert.Equal(-1, Dist(pathMap, 2, 3));
            Assert.Equal(-1, Dist(pathMap, 7, 6));
            Assert.Null(pathMap.GetCell(P(8, 0)));
            // The available cells are those at distance 1 or 2, listed by row and then by column;
            // the start, at distance 0, is not among them.
            Assert.Equal(
                new[] { P(0, 1), P(1, 1), P(1, 2), P(0, 2), P(0, 4), P(1, 4), P(0, 5), P(1, 5) }.OrderBy(p => p.z * 10 + p.x),
                pathMap.GetAvailableCells().Select(c => c.GetCellPoint()));
        }

        [Fact]
        public void FindPathLeadsStepByStepFromTheStartAndGivesNullWhereItCannotReach()
        {
            var pathMap = BlockedPathMap();

            var path = pathMap.FindPath(P(1, 1));

            // Each entry faces the direction of its step, and the final cell keeps the last step's
            // direction; the detour to (1,1) goes through (0,2).
            Assert.Equal(new[]
            {
                new HexPositionData(0, 3, HexDirection.NE), new HexPositionData(0, 2, HexDirection.NE),
                new HexPositionData(1, 1, HexDirection.NE)
            }, path);
            // A path to the start alone is one entry that keeps the start's own facing, E.
            Assert.Equal(new[] { new HexPositionData(0, 3, HexDirection.E) }, pathMap.FindPath(P(0, 3)));
            Assert.Null(pathMap.FindPath(P(1, 3)));
            Assert.Null(pathMap.FindPath(P(2, 3)));
        }

        [Fact]
        public void FindNearestAvailableCellIsTheStartInRangeElseTheClosestReachableCellNextToTheTarget()
        {
            var pathMap = BlockedPathMap();

            // Target (1,3) is next to the start, so the start itself is returned.
            Assert.Equal(P(0, 3), HexUtils.FindNearestAvailableCell(pathMap, P(1, 3), 2, 1).GetCellPoint());
            // For target (1,0), the cell returned is (1,1), which is reachable, next to the target
            // and two steps from the start.
            Assert.Equal(P(1, 1), HexUtils.FindNearestAvailableCell(pathMap, P(1, 0), 2, 1).GetCellPoint());
            // With the second number at 1 instead of 2 no cell qualifies, and null is returned.
            Assert.Null(HexUtils.FindNearestAvailableCell(pathMap, P(1, 0), 1, 1));
        }

        [Fact]
        public void GetDirectionToPointNamesTheNeighbourStepTowardsThePoint()
        {
            var neighbours = HexUtils.FindCellNeighbours(P(3, 3), NewMap());
            foreach (HexDirection direction in Enum.GetValues(typeof(HexDirection)))
                Assert.Equal(direction, HexUtils.GetDirectionToPoint(P(3, 3), neighbours[(int) direction].GetCellPoint()));

            Assert.Equal(HexDirection.E, HexUtils.GetDirectionToPoint(P(3, 3), P(7, 3)));
            Assert.Equal(HexDirection.W, HexUtils.GetDirectionToPoint(P(3, 3), P(0, 3)));
            // Straight up two rows lies between NE and NW, so either answer is accepted.
            Assert.Contains(HexUtils.GetDirectionToPoint(P(3, 2), P(3, 0)), new[] { HexDirection.NE, HexDirection.NW });
            Assert.ThrowsAny<Exception>(() => HexUtils.GetDirectionToPoint(P(3, 3), P(3, 3)));
        }
    }
}
