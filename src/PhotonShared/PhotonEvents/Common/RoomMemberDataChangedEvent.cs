/*
 * Event announcing that a room member's data changed. It has the same shape as
 * RoomMemberAddedEvent, so receivers tell the two apart by eventType and by subtype numbers 2002
 * and 2001.
 */
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;

using ProtoBuf;

namespace Framework.Photon.Events.Common
{
	[ProtoContract]
	public class RoomMemberDataChangedEvent : ProtoEvent
	{
		public RoomMemberDataChangedEvent()
		{
			eventType = (int) CommonEventCode.MemberDataChanged;
		}

		public override ProtoEvent MakeClone()
		{
			RoomMemberDataChangedEvent clone = new RoomMemberDataChangedEvent();
			CopyParametersTo(clone);

			return clone;
		}
		
		/// <summary>
		/// The cast relies on MakeClone passing a new RoomMemberDataChangedEvent. memberData must
		/// not be null, because it is cloned without a check.
		/// </summary>
		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			base.CopyParametersTo(targetEvent);

			RoomMemberDataChangedEvent target = (RoomMemberDataChangedEvent)targetEvent;
			target.memberData = memberData.MakeClone();
		}

		public override string ToString()
		{
			return string.Format("[RoomMemberDataChangedEvent eventType={0}, roomId={1}, memberData={2}]",
			                     eventType, roomId, memberData);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public RoomMemberData memberData;
	}
}
