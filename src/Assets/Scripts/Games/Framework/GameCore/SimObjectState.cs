/*
 * Lists simulation object lifecycle states; Unit treats Disposing and Disposed as dead.
 */
namespace Framework.GameCore
{
    public enum SimObjectState
    {
        NotInit,
        Initialized,
        Active,
        Disposing,
        Disposed
    }
}
