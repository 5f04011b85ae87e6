/*
 * Lists heroes action kinds, adding unit placement and defend to move, attack and death.
 */
namespace Games.Heroes.Core
{
    public enum GameActionType : byte
    {
        Unknown,
        PlaceUnit,
        UnitMove,
        UnitAttack,
        UnitDefend,
        UnitDie
    }
}
