/*
 * Lists duel game action kinds: move, attack and death, stored as a byte.
 */
namespace Games.Duel.Core
{
    public enum GameActionType : byte
    {
        Unknown,
        UnitMove,
        UnitAttack,
        UnitDie
    }
}
