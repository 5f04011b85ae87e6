/*
 * Event announcing that a member left a room; it sends only the user id, not the full member data.
 */
using Framework.GameCore;
using Framework.GameCore.Data;

using ProtoBuf;

namespace Framework.Photon.Events.Common
{
	[ProtoContract]
	public class RoomMemberRemovedEvent : ProtoEvent
	{
		public RoomMemberRemovedEvent()
		{
			eventType = (int) CommonEventCode.MemberRemoved;
		}
		
		public override ProtoEvent MakeClone()
		{
			RoomMemberRemovedEvent clone = new RoomMemberRemovedEvent();
			CopyParametersTo(clone);
			
			return clone;
		}
		
		/// <summary>
		/// The cast requires the target to be a RoomMemberRemovedEvent, which MakeClone guarantees;
		/// the user id string is copied as is.
		/// </summary>
		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			base.CopyParametersTo(targetEvent);
			
			RoomMemberRemovedEvent target = (RoomMemberRemovedEvent)targetEvent;
			target.userId = userId;
		}
		
		public override string ToString()
		{
			return string.Format("[RoomMemberRemovedEvent eventType={0}, roomId={1}, userId={2}]",
			                     eventType, roomId, userId);
		}
		
		// -------------------------------------
		
		[ProtoMember(1)]
		public string userId;
	}
}
