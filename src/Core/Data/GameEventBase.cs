/*
 * Root of the game events, tagged with the common game-event code; the ProtoInclude numbers pick
 * the subtype on the wire and must stay stable, while the order of the attributes does not matter.
 */
using Framework.GameCore.Data.Events;
using Framework.Photon;
using ProtoBuf;


namespace Framework.GameCore.Data
{
    [ProtoContract]
	[ProtoInclude(1001, typeof(BattleStartedGameEvent))]
    [ProtoInclude(1006, typeof(PlayerTurnFinishedGameEvent))]
	[ProtoInclude(1002, typeof(BattleFinishedGameEvent))]
	[ProtoInclude(1003, typeof(RoundStartedGameEvent))]
	[ProtoInclude(1004, typeof(RoundFinishedGameEvent))]
	[ProtoInclude(1005, typeof(PlayerTurnStartedGameEvent))]
	public class GameEventBase : ProtoEvent
	{
		public GameEventBase()
		{
			eventType = (int) CommonEventCode.GameEvent;
		}
	}
}
