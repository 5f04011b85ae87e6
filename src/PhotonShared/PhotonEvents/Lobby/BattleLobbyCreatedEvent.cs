/*
 * Event announcing that a battle lobby was created. It names the new lobby room in lobbyRoomId,
 * separate from the base roomId the event is sent in.
 */
using ProtoBuf;
using Framework.Photon;

namespace Framework.Photon.Events.Lobby
{
	[ProtoContract]
	public class BattleLobbyCreatedEvent : ProtoEvent 
	{
		public BattleLobbyCreatedEvent()
		{
			eventType = (int) LobbyEventCode.BattleCreated;
		}

		public override ProtoEvent MakeClone()
		{
			BattleLobbyCreatedEvent clone = new BattleLobbyCreatedEvent();
			CopyParametersTo(clone);

			return clone;
		}

		/// <summary>
		/// Calls the base copy first so eventType, roomId and timestamp come along, then adds
		/// lobbyRoomId.
		/// </summary>
		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			base.CopyParametersTo(targetEvent);

			BattleLobbyCreatedEvent target = (BattleLobbyCreatedEvent)targetEvent;
			target.lobbyRoomId = lobbyRoomId;
		}
		
		public override string ToString()
		{
			return string.Format("[BattleLobbyCreatedEvent eventType={0}, roomId={1}, lobbyRoomId={2}]",
			                     eventType, roomId, lobbyRoomId);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string lobbyRoomId;
	}
}
