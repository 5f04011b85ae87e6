/*
 * Names mouse button index 0, the only one listed, as Left.
 */
namespace ClientFramework
{
    public enum MouseButton
    {
        Left = 0
    }
}
