/*
 * Builds a pathfinding copy of a hex map and turns the step distances stored in its cells into a
 * route. The constructor copies each source cell's free flag into a PathCell, laid out row by row.
 * Only after every cell exists does it call Initialize on each one with this map, so a cell can
 * already reach its neighbours through GetCell. FindPath walks back from the target through
 * passable neighbours with smaller distances and turns the points into positions that face the
 * next step. GetAvailableCells lists the cells with a positive distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.GameCore.Data;

namespace Framework.GameCore.HexLib
{
	public class PathMap : IHexMap
	{
		public PathMap(HexPositionData startPos, IHexMap map) 
		{
			cellXCount = map.cellXCount;
			cellZCount = map.cellZCount;

			startPosition = startPos;
			startPoint = startPos.ToCellPoint();

			_cells = new List<PathCell>(cellXCount * cellZCount);
			
			// z is the outer loop and x the inner one, so list order matches the index x + z *
			// cellXCount that GetCell uses.
			for(int i=0; i<cellZCount; i++) {
				for(int j=0; j<cellXCount; j++) {
					CellPoint point = new CellPoint(j, i);
					IHexCell cell = map.GetCell(point);

					_cells.Add(new PathCell(point, cell.isFree));
				}
			}

			foreach(PathCell cell in _cells)
				cell.Initialize(this);
		}

		public HexPositionData startPosition { get; private set; }
		public CellPoint startPoint { get; private set; }

		public int cellXCount { get; protected set; }

		public int cellZCount { get; protected set; }

		public IHexCell GetCell(CellPoint cellPoint)
		{
			if(cellPoint.x < 0 || cellPoint.x >= cellXCount ||
			   cellPoint.z < 0 || cellPoint.z >= cellZCount)
			{
				return null;
			}

			// Row-major index: on a map 10 cells wide, point (3, 2) gives 3 + 2 * 10 = 23.
			int index = cellPoint.x + cellPoint.z * cellXCount;
			return _cells[index];	
		}

		public List<HexPositionData> FindPath(CellPoint targetPoint)
		{
			PathCell targetCell = (PathCell)GetCell(targetPoint);
			// A negative distance marks a target that cannot be reached, and an out-of-range point
			// also returns null.
			if(targetCell == null || targetCell.distance < 0)
				return null;

			List<CellPoint> reversedPath;
			if(targetPoint == startPoint) {
				
				List<HexPositionData> self = new List<HexPositionData>();
				self.Add(startPosition.MakeClone());

				return self;
			}
			else {
				reversedPath = new List<CellPoint>();
				reversedPath.Add(targetPoint.MakeClone());

				// Search.
				IHexCell nextCell = GetCell(targetPoint);
				// Each pass takes the first passable neighbour whose distance is above zero and
				// below i. For a target at distance 2, this adds one neighbour at distance 1, and
				// the pass for i = 1 adds nothing, because cells at distance 0 or below are never
				// taken.
				for(int i=targetCell.distance; i>0; i--) {
					
					foreach(IHexCell neighbour in nextCell.passableNeighbours) {
						PathCell neighbourCell = (PathCell)neighbour;
						
						if(neighbourCell.distance > 0 && neighbourCell.distance < i) {
							nextCell = neighbourCell;
							reversedPath.Add(nextCell.GetCellPoint());

							break;
						}
					}
				}

				// Reverse path order.
				reversedPath.Reverse();
			}

			CellPoint prevPoint = startPoint;
			List<HexPositionData> resultPath = new List<HexPositionData>(reversedPath.Count);
			
			HexDirection direction = HexDirection.E;
			
			// Each entry pairs a point with the direction to the next one, starting from
			// startPoint. With [n1, target] this gives (start toward n1), (n1 toward target), and
			// then the target again with the last direction, so distance d yields d + 1 positions.
			foreach(CellPoint nextPoint in reversedPath) {
				direction = HexUtils.GetDirectionToPoint(prevPoint, nextPoint);
				resultPath.Add(new HexPositionData(prevPoint, direction));
				prevPoint = nextPoint;
			}
			
			// В конечной точке добавляется ещё одна позиция с последним направлением.
			resultPath.Add(new HexPositionData(prevPoint, direction));
			
			return resultPath;
		}

		public List<PathCell> GetAvailableCells()
		{
			return _cells.Where(o => o != null && o.distance > 0).ToList();
		}

		private List<PathCell> _cells = new List<PathCell>();
	}
}
