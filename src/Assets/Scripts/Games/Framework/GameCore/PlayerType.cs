/*
 * Lists player controller kinds: nobody, a player or AI, stored as a byte.
 */
namespace Framework.GameCore
{
    public enum PlayerType : byte
    {
        Nobody,
        Player,
        AI
    }
}
