/*
 * Lists game simulation states from uninitialized to disposed, stored as a byte.
 */
namespace Framework.GameCore
{
    public enum GameState : byte
    {
        NotInit,
        WaitStart,
        WaitCommands,
        ProcessCommand,
        RoundEnd,
        Finished,
        Disposed
    }
}
