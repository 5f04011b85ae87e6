/*
 * Lists duel command kinds: move, attack and surrender, stored as a byte.
 */
namespace Games.Duel.Core
{
    public enum GameCommandType : byte
    {
        Unknown,
        Move,
        Attack,
        Surrender
    }
}
