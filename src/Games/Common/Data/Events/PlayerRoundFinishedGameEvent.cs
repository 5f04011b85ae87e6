/*
 * Protobuf-serialisable game event that carries one player's id. MakeClone creates an empty
 * instance and passes it to CopyParametersTo, which fills the base fields and then playerId.
 */
using Framework.Common;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Framework.Photon;
using ProtoBuf;

namespace Games.Common.Data.Events
{
    [ProtoContract]
	public class PlayerRoundFinishedGameEvent : GameEventBase
	{
        [ProtoMember(1)]
        public int playerId;

        public PlayerRoundFinishedGameEvent() { }

        public override ProtoEvent MakeClone()
        {
            var clone = new PlayerRoundFinishedGameEvent();
            CopyParametersTo(clone);
            return clone;
        }

        protected override void CopyParametersTo(ProtoEvent targetEvent)
        {
            // Base fields are copied first. The cast below assumes the target is this same event
            // type.
            base.CopyParametersTo(targetEvent);

            var target = targetEvent as PlayerRoundFinishedGameEvent;
            target.playerId = playerId;
        }
    }
}
