/*
 * Event announcing a room's new RoomState. Its constructor sets eventType to
 * CommonEventCode.RoomStateChanged, and it travels as ProtoEvent subtype 2004.
 */
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;

using ProtoBuf;

namespace Framework.Photon.Events.Common
{
	[ProtoContract]
	public class RoomStateChangedEvent : ProtoEvent
	{
		public RoomStateChangedEvent()
		{
			eventType = (int) CommonEventCode.RoomStateChanged;
		}

		public override ProtoEvent MakeClone()
		{
			RoomStateChangedEvent clone = new RoomStateChangedEvent();
			CopyParametersTo(clone);

			return clone;
		}
		
		/// <summary>
		/// The base fields come first; roomState is then copied directly, since it needs no clone.
		/// </summary>
		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			base.CopyParametersTo(targetEvent);

			RoomStateChangedEvent target = (RoomStateChangedEvent)targetEvent;
			target.roomState = roomState;
		}

		public override string ToString()
		{
			return string.Format("[RoomStateChangedEvent eventType={0}, roomId={1}, roomState={2}]",
								 eventType, roomId, roomState);
		}

		// -------------------------------------
		
		[ProtoMember(1)]
		public RoomState roomState;
	}
}
