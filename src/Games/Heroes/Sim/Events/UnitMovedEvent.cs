/*
 * Unit event typed as UnitMoved that also carries the position the unit moved to.
 */
using Framework.GameCore.Data;

namespace Games.Heroes.Sim.Events
{
    public class UnitMovedEvent : UnitEvent
    {
        public UnitMovedEvent(int unitId, HexPositionData position) : base((int) UnitEvents.UnitMoved, unitId)
        {
            this.position = position;
        }

        public HexPositionData position;
    }
}
