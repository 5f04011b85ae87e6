/*
 * Hex grid geometry on cube coordinates: neighbour lookup, distance, the direction of the first
 * step toward a point, a breadth-first reach map from a start position, and the choice of a
 * reachable cell within attack range of a target. CalculatePathMap relies on FindCellNeighbours
 * through each PathCell's neighbour list, and FindNearestAvailableCell reads the distances that
 * CalculatePathMap leaves in the map.
 */
using System;
using System.Collections.Generic;
using Framework.GameCore.Data;

namespace Framework.GameCore.HexLib
{
    public static class HexUtils
    {
        /// <summary>
        /// Unit cube offsets for the six neighbours; callers use a HexDirection's numeric value as
        /// the index into this list, so the order matters.
        /// </summary>
        private static List<CubePoint> cellNeighbourShift;

        static HexUtils()
        {
            var shift = new List<CubePoint>();
            shift.Add(new CubePoint(1, 0, -1));
            shift.Add(new CubePoint(1, -1, 0));
            shift.Add(new CubePoint(0, -1, 1));
            shift.Add(new CubePoint(-1, 0, 1));
            shift.Add(new CubePoint(-1, 1, 0));
            shift.Add(new CubePoint(0, 1, -1));
            cellNeighbourShift = shift;
        }
        
        
        /// <summary>
        /// Returns six entries in shift-list order; each entry is whatever map.GetCell gives for
        /// the shifted point, which PathCell and CalculatePathMap treat as possibly null.
        /// </summary>
        public static List<IHexCell> FindCellNeighbours(CellPoint cellPoint, IHexMap map)
        {
            var neighbours = new List<IHexCell>();

            var pointCube = new CubePoint(cellPoint);
            foreach (var shift in cellNeighbourShift)
            {
                var newPoint = pointCube + shift;                
                neighbours.Add(map.GetCell(newPoint.ToCellPoint()));
            }

            return neighbours;
        }

        public static int Distance(CellPoint point1, CellPoint point2)
        {
            return Distance(new CubePoint(point1), new CubePoint(point2));
        }

        /// <summary>
        /// Hex distance is the largest coordinate difference, e.g. (0,0,0) to (2,-3,1) is 3.
        /// </summary>
        public static int Distance(CubePoint point1, CubePoint point2)
        {
            return Math.Max(Math.Max(Math.Abs(point1.cx - point2.cx), Math.Abs(point1.cy - point2.cy)),
                 Math.Abs(point1.cz - point2.cz));
        }

        /// <summary>
        /// Moves 1/dist of the way from fromPoint toward toPoint, rounds to a cube cell and matches
        /// the step against the neighbour shifts. Example: (0,0) to (2,0) is cube (0,0,0) to
        /// (2,-2,0) at distance 2; the point (1,-1,0) rounds to itself, and the step (1,-1,0) is
        /// shift 1.
        /// </summary>
        public static HexDirection GetDirectionToPoint(CellPoint fromPoint, CellPoint toPoint)
        {
            // Equal points have distance 0, which the interpolation below would divide by.
            if (fromPoint == toPoint)
                throw new Exception();

            var fromCube = new CubePoint(fromPoint);
            var toCube = new CubePoint(toPoint);
            var dist = Distance(fromPoint, toPoint);
            
            var x = fromCube.cx + (toCube.cx - fromCube.cx)*1f/dist;
            var y = fromCube.cy + (toCube.cy - fromCube.cy)*1f/dist;
            var z = fromCube.cz + (toCube.cz - fromCube.cz)*1f/dist;
            var rx = (int)Math.Round(x);
            var ry = (int)Math.Round(y);
            var rz = (int)Math.Round(z);
            // The coordinate rounded furthest is the one made up from the other two.
            if (Math.Abs(rx - x) > Math.Abs(ry - y) && Math.Abs(rx - x) > Math.Abs(rz - z))
                rx = -(ry + rz);
            else if (Math.Abs(ry - y) > Math.Abs(rz - z))
                ry = -(rx + rz);
            else
                rz = -(rx + ry);
            var roundedPoint = new CubePoint(rx, ry, rz);

            var diff = roundedPoint - fromCube;
            
            foreach (HexDirection direction in Enum.GetValues(typeof (HexDirection)))
            {
                if (cellNeighbourShift[(byte)direction] == diff)
                    return direction;
            }
            
            // A step that matches no shift ends in an exception naming the step and both points.
            throw new Exception(diff + " " + fromPoint + " " + toPoint);
        }

        /// <summary>
        /// Breadth-first search outward from startPos, one ring per iteration up to maxDistance,
        /// writing each reached cell's step count into distance; cells that are not reached keep
        /// -1. It expects GetCell to return PathCell instances whose neighbour lists are filled.
        /// </summary>
        public static PathMap CalculatePathMap(HexPositionData startPos, int maxDistance, IHexMap map)
        {
            var startPoint = startPos.ToCellPoint();
            var pathMap = new PathMap(startPos.MakeClone(), map);
            var pointsByDist = new List<List<CellPoint>>();

            pointsByDist.Add(new List<CellPoint>() { startPoint });
            var startCell = (PathCell)pathMap.GetCell(startPoint);
            // The start gets 0 whether or not it is free; only the neighbours must be free to be
            // entered.
            startCell.distance = 0;

            for (var i = 1; i <= maxDistance; i++)
            {
                var prevLevel = pointsByDist[i - 1];
                var nextLevel = new List<CellPoint>();

                foreach (var point in prevLevel)
                {
                    foreach (HexDirection direction in Enum.GetValues(typeof (HexDirection)))
                    {
                        var cell = pathMap.GetCell(point);
                        var neighbour = (PathCell)cell.allNeighbours[(byte) direction];
                        // A cell that already has a distance is skipped, so each cell keeps the
                        // level at which it was first reached, which is its shortest step count.
                        if (neighbour == null || neighbour.distance >= 0 || !neighbour.isFree)
                            continue;

                        neighbour.distance = i;
                        nextLevel.Add(neighbour.GetCellPoint());
                    }
                }

                pointsByDist.Add(nextLevel);
            }

            // Second pass over every map cell. Each unreached cell records the smallest distance
            // among its passable neighbours, or -1 when none was reached; e.g. neighbours at -1, 3
            // and 2 give 2.
            for (var cz = 0; cz < map.cellZCount; cz++)
            {
                for (var cx = 0; cx < map.cellXCount; cx++)
                {
                    var currCell = (PathCell) pathMap.GetCell(new CellPoint(cx, cz));
                    if (currCell.distance < 0)
                    {
                        var dist = -1;
                        foreach (var neighbour in currCell.passableNeighbours)
                        {
                            var neighbourCell = (PathCell) neighbour;
                            if (dist < 0 || (neighbourCell.distance >= 0 && neighbourCell.distance < dist))
                                dist = neighbourCell.distance;
                        }
                        currCell.nearestNeighbourDistance = dist;
                    }
                }
            }

            return pathMap;
        }

        /// <summary>
        /// Returns the start cell when the target is already within attackRange of it. Otherwise it
        /// scans every cell within attackRange of the target and returns the free, reached cell
        /// with the fewest steps, no more than maxMovesWithAttack; on ties it keeps the first
        /// found, and it returns null when no cell qualifies.
        /// </summary>
        public static PathCell FindNearestAvailableCell(PathMap pathMap, CellPoint cellPoint, int maxMovesWithAttack, int attackRange)
        {
            if (Distance(pathMap.startPoint, cellPoint) <= attackRange)
            {
                return (PathCell)pathMap.GetCell(pathMap.startPoint);
            }

            PathCell foundCell = null;
            var foundDistance = -1;
            var cubePosition = new CubePoint(cellPoint);

            for (var dx = -attackRange; dx <= attackRange; dx++)
            {
                // Bounding dy this way also keeps |dz| within attackRange, so the loops cover
                // exactly the hexagon of that radius: 7 cells for range 1 and 19 for range 2.
                for (var dy = Math.Max(-attackRange, -dx - attackRange);
                    dy <= Math.Min(attackRange, -dx + attackRange);
                    dy++)
                {
                    var dz = -dx -dy;
                    var otherPoint = cubePosition + new CubePoint(dx, dy, dz);
                    var otherCell = (PathCell)pathMap.GetCell(otherPoint.ToCellPoint());
                    if (otherCell == null || !otherCell.isFree || otherCell.distance < 0 || otherCell.distance > maxMovesWithAttack)
                        continue;

                    var distance = HexUtils.Distance(otherPoint, cubePosition);
                    // Guards the rule that every scanned offset lies within attackRange.
                    if (distance > attackRange)
                        throw new Exception(distance + " vs " + attackRange);

                    if (foundDistance < 0 || otherCell.distance < foundDistance)
                    {
                        foundDistance = otherCell.distance;
                        foundCell = otherCell;
                    }
                }
            }

            return foundCell;
        }
    }
}
