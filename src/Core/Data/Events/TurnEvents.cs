/*
 * Events for the start and end of one player's turn; the finish event adds a polymorphic turn
 * result that is deep-copied when the event is cloned.
 */
using Framework.Photon;
using ProtoBuf;


namespace Framework.GameCore.Data.Events
{
	/// <summary>
	/// Событие начала хода
	/// </summary>
	[ProtoContract]
	public class PlayerTurnStartedGameEvent : GameEventBase
	{
		[ProtoMember(1)] public int playerId;

		public PlayerTurnStartedGameEvent()
		{
			eventType = (byte) BaseGameEventType.PlayerTurnStarted;
		}

		public override ProtoEvent MakeClone()
		{
			var clone = new PlayerTurnStartedGameEvent();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			base.CopyParametersTo(targetEvent);
			// The cast holds because MakeClone always passes a freshly made
			// PlayerTurnStartedGameEvent.
			var clone = (PlayerTurnStartedGameEvent)targetEvent;
			clone.playerId = playerId;
		}
	}

	/// <summary>
	/// Событие окончания хода
	/// </summary>
    [ProtoContract]
	public class PlayerTurnFinishedGameEvent : GameEventBase
	{
		[ProtoMember(1)] public int playerId;
        [ProtoMember(2)] public PlayerTurnResultBase turnResult;

		public PlayerTurnFinishedGameEvent()
		{
			eventType = (byte) BaseGameEventType.PlayerTurnFinished;
		}

		public override ProtoEvent MakeClone()
		{
			var clone = new PlayerTurnFinishedGameEvent();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			base.CopyParametersTo(targetEvent);
			var clone = (PlayerTurnFinishedGameEvent) targetEvent;
			clone.playerId = playerId;
		    // Each clone gets its own turn result from the subclass's MakeClone; a null result
		    // makes this line throw, so the field must be set before cloning.
		    clone.turnResult = turnResult.MakeClone();
		}
	}
}
