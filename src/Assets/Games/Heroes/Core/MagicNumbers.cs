/*
 * Fixed constants for the game: its type id and core version, an 8 by 7 hex board of 56 cells, the
 * two player ids, the placements allowed per round and the timeout limit.
 */
using Framework.GameCore.Data;

namespace Games.Heroes.Core
{
    public class MagicNumbers
    {
        public static readonly string gameType = "heroes";
        public static readonly VersionData coreVersion = new VersionData(0, 1, 0, 0);

        public const int cellXCount = 8;
        public const int cellZCount = 7;
        public static readonly float cos30 = (float)System.Math.Sqrt(3) / 2;

        public const int leftPlayerId = 1;
        public const int rightPlayerId = 2;
        public const int placeQuotePerRound = 2;

        public const int maxTimeoutSkipTurns = 3;
    }
}
