/*
 * Static helpers that map battle data to scene space and to text: the highlight color for each
 * cell mode, the world position of a hex cell, the yaw for a hex direction, and a compact duration
 * string.
 */
using System;
using System.Collections.Generic;
using Framework.GameCore;
using Framework.GameCore.Data;
using Games.Heroes.Core;
using Games.Heroes.Core.Data.Static;
using UnityEngine;

namespace GameVis.Heroes
{
    public class VisUtils
    {
        /// <summary>
        /// World size of one cell; GetCellViewPosition derives the spacing on both axes from it.
        /// </summary>
        public const int cellScale = 4;

        /// <summary>
        /// RGBA tints per highlight mode; all are half transparent except AvailableToAttack, which
        /// uses alpha 0.75.
        /// </summary>
        public static readonly Dictionary<CellHighlightMode, Color> cellColors = new Dictionary<CellHighlightMode, Color>
        {
            {CellHighlightMode.Default, new Color(0.0f, 0.0f, 0.0f, 0.5f)},
            {CellHighlightMode.AllyUnit, new Color(0.0f, 0.0f, 0.5f, 0.5f)},
            {CellHighlightMode.EnemyUnit, new Color(0.25f, 0.0f, 0.0f, 0.5f)},
            {CellHighlightMode.CurrentAllyUnit, new Color(0.25f, 0.25f, 1.0f, 0.5f)},
            {CellHighlightMode.InactiveAllyUnit, new Color(0.00f, 0.00f, 0.1f, 0.5f)},
            {CellHighlightMode.CurrentEnemyUnit, new Color(1.0f, 0.25f, 0.25f, 0.5f)},
            {CellHighlightMode.AvailableToMove, new Color(0f, 0.25f, 0f, 0.5f)},
            {CellHighlightMode.AvailableToMoveOnly, new Color(0.1f, 0.25f, 0f, 0.5f)},
            {CellHighlightMode.AvailableToAttack, new Color(1.0f, 0f, 0f, 0.75f)}
        };

        public static Vector3 GetCellViewPosition(CellPoint cellPoint)
        {
            return GetCellViewPosition(cellPoint.x, cellPoint.z);
        }

        public static Vector3 GetCellViewPosition(int x, int z)
        {
            // Offset hex layout: columns step xScale along x, rows step 0.75 of the scale (3
            // units) toward negative z, and even rows sit half a column further right than odd
            // ones. For example, (0,0) maps to (xScale, 0, 2), (0,1) to (0.5*xScale, 0, -1) and
            // (2,1) to (2.5*xScale, 0, -1).
            int scale = cellScale;
            float xScale = MagicNumbers.cos30*scale;

            return new Vector3(
                x*xScale + xScale*((z & 1) == 1 ? 0.5f : 1f),
                0,
                -z*(scale*0.75f) + scale*0.5f
                );
        }

        public static Quaternion HexDirectionToQuaternion(HexDirection direction)
        {
            // Yaw in degrees about the y axis. The six directions are 60 degrees apart, starting
            // at 30 for NE, and any other value keeps 0.
            float angle = 0f;
            switch (direction)
            {
                case HexDirection.NE:
                    angle = 30f;
                    break;
                case HexDirection.E:
                    angle = 90f;
                    break;
                case HexDirection.SE:
                    angle = 150f;
                    break;
                case HexDirection.SW:
                    angle = 210f;
                    break;
                case HexDirection.W:
                    angle = 270f;
                    break;
                case HexDirection.NW:
                    angle = 330f;
                    break;
            }
            return Quaternion.Euler(0f, angle, 0f);
        }

        /// <summary>
        /// Shows the largest nonzero unit and the unit below it, padded to two digits except for
        /// days: 45 gives 45s, 125 gives 02m:05s, 3700 gives 01h:01m, and 90000 gives 1d:01h. Lower
        /// units are dropped, not rounded, so 3659 gives 01h:00m.
        /// </summary>
        public static string FormatTime(int totalSeconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(totalSeconds);
            int days = (int) Math.Floor(time.TotalDays);
            int hours = time.Hours;
            int minutes = time.Minutes;
            int seconds = time.Seconds;
            string text = string.Empty;
            // Zero returns early. A negative count falls through to the seconds branch and prints
            // a minus sign; for example, -5 gives -05s.
            if (totalSeconds == 0)
            {
                return "00s";
            }

            if (days > 0)
            {
                text = string.Format("{0}d:{1}h", days, hours.ToString("00"));
            }
            else if (hours > 0)
            {
                text = string.Format("{0}h:{1}m", hours.ToString("00"), minutes.ToString("00"));
            }
            else if (minutes > 0)
            {
                text = string.Format("{0}m:{1}s", minutes.ToString("00"), seconds.ToString("00"));
            }
            else
            {
                text = string.Format("{0}s", seconds.ToString("00"));
            }
            return text;
        }
    }
}
