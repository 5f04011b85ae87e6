/*
 * Lists the application's top-level states, stored as a byte, starting from None.
 */
using ClientFramework.App;

namespace App
{
    public enum HopAppState : byte
    {
        None,
        Initialization,
        Home,
        Battle
    }
}
