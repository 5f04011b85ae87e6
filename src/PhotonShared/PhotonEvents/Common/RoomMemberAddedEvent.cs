/*
 * Event announcing that a member was added to a room, carrying that member's data. Its constructor
 * sets eventType to CommonEventCode.MemberAdded.
 */
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;

using ProtoBuf;

namespace Framework.Photon.Events.Common
{
	[ProtoContract]
	public class RoomMemberAddedEvent : ProtoEvent
	{
		public RoomMemberAddedEvent()
		{
			eventType = (int) CommonEventCode.MemberAdded;
		}

		public override ProtoEvent MakeClone()
		{
			RoomMemberAddedEvent clone = new RoomMemberAddedEvent();
			CopyParametersTo(clone);

			return clone;
		}
		
		/// <summary>
		/// The base copy runs first for eventType, roomId and timestamp. memberData must be set
		/// before cloning, because its MakeClone is called with no null check.
		/// </summary>
		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			base.CopyParametersTo(targetEvent);

			RoomMemberAddedEvent target = (RoomMemberAddedEvent)targetEvent;
			target.memberData = memberData.MakeClone();
		}

		public override string ToString()
		{
			return string.Format("[RoomMemberAddedEvent eventType={0}, roomId={1}, memberData={2}]",
								 eventType, roomId, memberData);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public RoomMemberData memberData;
	}
}
