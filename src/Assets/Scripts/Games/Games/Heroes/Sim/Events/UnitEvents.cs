/*
 * Lists unit event types; UnitManager casts UnitAdded and UnitRemoved to int when raising
 * UnitEvent.
 */
namespace Games.Heroes.Sim.Events
{
    public enum UnitEvents
    {
        UnitAdded = 1001,
        UnitRemoved = 1002,
        UnitMoved = 1003
    }
}
