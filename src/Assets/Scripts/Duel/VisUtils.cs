/*
 * Holds shared visualization helpers: a table of semi-transparent cell tint colors for each
 * highlight mode, and a compact duration formatter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameVis.Duel
{
    public class VisUtils
	{
		/// <summary>
		/// Every tint uses alpha 0.5, so highlights blend with the board underneath. Only these
		/// four modes have entries.
		/// </summary>
		public static readonly Dictionary<CellHighlightMode, Color> cellColors = new Dictionary<CellHighlightMode, Color>
		{
			{CellHighlightMode.Default, new Color(0,0,0,0.5f)},
			{CellHighlightMode.AvailableToMove, new Color(0,0.25f,0,0.5f)},
			{CellHighlightMode.AvailableToAttack, new Color(1,0,0,0.5f)},
			{CellHighlightMode.AvailableToBeingAttacked, new Color(1,0.5f,0,0.5f)}
		};

        /// <summary>
        /// Shows only the largest non-zero unit and the one below it. For example, 90061 s gives
        /// "1d:01h", 3725 s gives "01h:02m", 65 s gives "01m:05s" and 45 s gives "45s". Days are
        /// unpadded, while hours, minutes and seconds are zero-padded to two digits.
        /// </summary>
        public static string FormatTime(int totalSeconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(totalSeconds);

            int days = (int)Math.Floor(time.TotalDays);
            int hours = time.Hours;
            int minutes = time.Minutes;
            int seconds = time.Seconds;

            string timeString = string.Empty;
            if (totalSeconds == 0)
                return "00s";

            if (days > 0)
            {
                timeString = string.Format("{0}d:{1}h", days, hours.ToString("00"));
            }
            else if (hours > 0)
            {
                timeString = string.Format("{0}h:{1}m", hours.ToString("00"), minutes.ToString("00"));
            }
            else if (minutes > 0)
            {
                timeString = string.Format("{0}m:{1}s", minutes.ToString("00"), seconds.ToString("00"));
            }
            else
            {
                timeString = string.Format("{0}s", seconds.ToString("00"));
            }

            return timeString;
        }
    }
}
