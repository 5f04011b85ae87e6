/*
 * Numbers the six hex directions clockwise from NE, stored as a byte.
 */
using Framework.GameCore.Data;

namespace Framework.GameCore
{
    public enum HexDirection : byte
    {
        NE = 0,
        E = 1,
        SE = 2,
        SW = 3,
        W = 4,
        NW = 5
    }
}
