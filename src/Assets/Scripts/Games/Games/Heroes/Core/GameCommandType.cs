/*
 * Lists heroes command kinds, including placement, a unit's turn, defend, ending a turn and
 * surrender.
 */
namespace Games.Heroes.Core
{
    public enum GameCommandType : byte
    {
        Unknown,
        PlaceUnit,
        UnitTurn,
        UnitDefend,
        EndTurn,
        Surrender
    }
}
