/*
 * Draws a preview of the selected unit's planned move while the left mouse button is held over a
 * map cell. Each frame, Update compares the cell under the mouse and the button state with the
 * last ones seen. Only when either has changed does it ask the player controller to plan a turn to
 * that cell. A path of two or more points is drawn as a spline through cell positions raised
 * slightly above the map, and any other result hides the line. Init must run before the first
 * Update, and Dispose stops further updates and removes the line.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameVis.Heroes.Map;
using Vectrosity;
using Framework.GameCore.Data;
using Games.Heroes.Core.Data.Commands;

namespace GameVis.Heroes.Controls
{
    public class TurnPlanningView : MonoBehaviour
    {
        public bool isDisposed { get; private set; }

        AppPlayerController _appPlayerController;
        /// <summary>
        /// Line currently shown, or null when no path is visible; ShowPath destroys any previous
        /// line first, so at most one exists at a time.
        /// </summary>
        VectorLine _line;
        CellView _lastCell;
        bool _lastMouseButton;
        
        public void Init(AppPlayerController appPlayerController)
        {
            _appPlayerController = appPlayerController;
        }

        void ShowPath(List<HexPositionData> path)
        {
            if (_line != null)
            {
                HidePath();
            }
            
            List<Vector3> pathLinePoints = CalculatePathLinePoints(path, _appPlayerController.gameVisualization.mapView);
            Material material = Resources.Load<Material>("Heroes/MoveLine");

            // The line gets one point slot per path cell, and MakeSpline then fills those slots
            // with a curve through the computed cell positions.
            _line = new VectorLine(
                "Path Line",
                new Vector3[pathLinePoints.Count],
                material,
                50f,
                LineType.Continuous,
                Joins.Weld);

            _line.continuousTexture = true;
            _line.maxWeldDistance = 50f;
            _line.MakeSpline(pathLinePoints.ToArray());
            _line.Draw3D();
        }

        void HidePath()
        {
            if (_line != null)
            {
                VectorLine.Destroy(ref _line);
            }
        }

        List<Vector3> CalculatePathLinePoints(List<HexPositionData> path, MapView map)
        {
            Vector3 point = new Vector3();

            List<Vector3> res = new List<Vector3>();

            for (int i = 0; i < path.Count; i++)
            {
                point = VisUtils.GetCellViewPosition(path[i].ToCellPoint());
                // Raises each point 0.2 units above the cell position so the line is drawn above
                // the cell markers.
                point.y += 0.2f;
                res.Add(point);
            }

            return res;
        }

        void Update()
        {
            if (isDisposed) return;
            
            var mouseCellView = _appPlayerController.gameVisualization.battleScreen.GetCellUnderMouse();
            // Skips replanning when neither the hovered cell nor the button state changed since
            // the last frame, so planning runs only when the cursor moves to another cell or the
            // button is pressed or released.
            if (_lastCell == mouseCellView && _lastMouseButton == Input.GetMouseButton(0)) return;
            
            _lastCell = mouseCellView;
            _lastMouseButton = Input.GetMouseButton(0);

            bool pathIsEnabled =  Input.GetMouseButton(0) && _appPlayerController.selectedUnit != null && mouseCellView != null;
            if (pathIsEnabled)
            {
                UnitTurnGameCommand planTurnCommand = _appPlayerController.TryPlanTurn(_appPlayerController.selectedUnit, mouseCellView.GetCellPoint());
                Debug.Log("turn " + (planTurnCommand != null ? planTurnCommand.path.Count : -1));
                // A path needs at least two points, the start cell and one more, to form a line; a
                // null command or a shorter path hides the line.
                if (planTurnCommand != null && planTurnCommand.path.Count >= 2)
                {
                    ShowPath(planTurnCommand.path);
                }
                else
                {
                    HidePath();
                }
            }
            else
            {
                HidePath();
            }
        }

        public void Dispose()
        {
            if (isDisposed) return;

            isDisposed = true;

            HidePath();
            _appPlayerController = null;
        }

        void OnDestroy()
        {
            Dispose();
        }
    }
}
