/*
 * Event carrying an event-type code and a unit id, which listeners use to look the unit up in the
 * unit manager.
 */
using Framework.Common;

namespace Games.Heroes.Sim.Events
{
    public class UnitEvent : IEvent
    {
        public int eventType { get; private set; }
        public int unitId;

        public UnitEvent(int eventType, int unitId)
        {
            this.eventType = eventType;
            this.unitId = unitId;
        }
    }
}
