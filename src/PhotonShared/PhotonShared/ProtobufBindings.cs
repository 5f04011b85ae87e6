/*
 * Registers the concrete request, response and event classes as protobuf-net subtypes of their
 * three base types in the default runtime model. A message typed as the base can then be written
 * and read back as its concrete class. Bind does this once, and later calls return at the guard.
 * Each number tags one subtype for its base on the wire, so both ends must use the same table and
 * the numbers must not change. They fall into 20xx, 21xx and 22xx blocks.
 */
using ProtoBuf;
using ProtoBuf.Meta;

using Framework.Photon.Requests;
using Framework.Photon.Requests.DB;
using Framework.Photon.Responses;
using Framework.Photon.Responses.DB;
using Framework.Photon.Events.Common;
using Framework.Photon.Events.Lobby;

using Framework.GameCore.Data;

namespace Framework.Photon
{
	public static class ProtobufBindings
	{
		/// <summary>
		/// Call this before serializing any of these messages, or a subtype not yet registered
		/// cannot be read back as its own class.
		/// </summary>
		public static void Bind()
		{
			// ----

			if(_isBinded)
				return;

			// The flag is set before registering, so every later call skips all the AddSubType
			// calls.
			_isBinded = true;

			// -----

			RuntimeTypeModel.Default[typeof(ProtoOperationRequest)].AddSubType(2001, typeof(AuthOpRequest));

			// Login and user-data requests; the responses below use the same numbers, 2002 and
			// 2003.
			RuntimeTypeModel.Default[typeof(ProtoOperationRequest)].AddSubType(2002, typeof(LoginOpRequest));
			RuntimeTypeModel.Default[typeof(ProtoOperationRequest)].AddSubType(2003, typeof(GetUserDataOpRequest));
			
			// Room join and leave requests, 2004 and 2005, matched by responses with the same
			// numbers.
			RuntimeTypeModel.Default[typeof(ProtoOperationRequest)].AddSubType(2004, typeof(JoinRoomOpRequest));
			RuntimeTypeModel.Default[typeof(ProtoOperationRequest)].AddSubType(2005, typeof(LeaveRoomOpRequest));
			
			// 2101 appears only on the request side; the response list uses 2105 for
			// JoinLobbyRoomOpResponse.
			RuntimeTypeModel.Default[typeof(ProtoOperationRequest)].AddSubType(2101, typeof(JoinAutoLobbyRoomOpRequest));
			
			// Battle setup and query requests 2102 to 2104, paired with responses of the same
			// numbers.
			RuntimeTypeModel.Default[typeof(ProtoOperationRequest)].AddSubType(2102, typeof(CreatePveBattleOpRequest));
			RuntimeTypeModel.Default[typeof(ProtoOperationRequest)].AddSubType(2103, typeof(GetBattleLobbyDataOpRequest));
			RuntimeTypeModel.Default[typeof(ProtoOperationRequest)].AddSubType(2104, typeof(GetCurrentBattlesOpRequest));
			
			// Game commands travel as requests under 2203, while GameEventBase goes under
			// ProtoEvent as 2201.
			RuntimeTypeModel.Default[typeof(ProtoOperationRequest)].AddSubType(2203, typeof(GameCommandBase));

			// -----
			
			RuntimeTypeModel.Default[typeof(ProtoOperationResponse)].AddSubType(2001, typeof(AuthOpResponse));

			RuntimeTypeModel.Default[typeof(ProtoOperationResponse)].AddSubType(2002, typeof(LoginOpResponse));
			RuntimeTypeModel.Default[typeof(ProtoOperationResponse)].AddSubType(2003, typeof(GetUserDataOpResponse));
			
			RuntimeTypeModel.Default[typeof(ProtoOperationResponse)].AddSubType(2004, typeof(JoinRoomOpResponse));
			RuntimeTypeModel.Default[typeof(ProtoOperationResponse)].AddSubType(2005, typeof(LeaveRoomOpResponse));

			RuntimeTypeModel.Default[typeof(ProtoOperationResponse)].AddSubType(2102, typeof(CreatePveBattleOpResponse));
			RuntimeTypeModel.Default[typeof(ProtoOperationResponse)].AddSubType(2103, typeof(GetBattleLobbyDataOpResponse));
			RuntimeTypeModel.Default[typeof(ProtoOperationResponse)].AddSubType(2104, typeof(GetCurrentBattlesOpResponse));
			RuntimeTypeModel.Default[typeof(ProtoOperationResponse)].AddSubType(2105, typeof(JoinLobbyRoomOpResponse));
			
			// -----

			RuntimeTypeModel.Default[typeof(ProtoEvent)].AddSubType(2001, typeof(RoomMemberAddedEvent));
			// Each base type keeps its own subtype table, so event numbers do not clash with
			// request numbers; 2001 here means RoomMemberAddedEvent.
			RuntimeTypeModel.Default[typeof(ProtoEvent)].AddSubType(2002, typeof(RoomMemberDataChangedEvent));
			RuntimeTypeModel.Default[typeof(ProtoEvent)].AddSubType(2003, typeof(RoomMemberRemovedEvent));
			RuntimeTypeModel.Default[typeof(ProtoEvent)].AddSubType(2004, typeof(RoomStateChangedEvent));

			RuntimeTypeModel.Default[typeof(ProtoEvent)].AddSubType(2101, typeof(BattleLobbyCreatedEvent));

			RuntimeTypeModel.Default[typeof(ProtoEvent)].AddSubType(2201, typeof(GameEventBase));
		}

		/// <summary>
		/// A static field, so the guard covers every caller of Bind in the process.
		/// </summary>
		private static bool _isBinded;
	}
}
