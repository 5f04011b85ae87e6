/*
 * Events marking the start and end of a numbered round; the start event also carries a time stamp,
 * and both clone by copying plain values after the base fields.
 */
using Framework.Photon;
using ProtoBuf;


namespace Framework.GameCore.Data.Events
{
	/// <summary>
	/// Событие начала нового раунда
	/// </summary>
	[ProtoContract]
	public class RoundStartedGameEvent : GameEventBase
	{
		[ProtoMember(1)] public int roundNum;
		[ProtoMember(2)] public long timeStamp;

		public RoundStartedGameEvent()
		{
			// Overrides the code set by the base constructor, so receivers can tell the event
			// kinds apart by this value.
			eventType = (byte) BaseGameEventType.RoundStarted;
		}

		public override ProtoEvent MakeClone()
		{
			var clone = new RoundStartedGameEvent();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			// The base copy runs first, so the shared event fields reach the clone before the
			// round fields do.
			base.CopyParametersTo(targetEvent);
			var clone = (RoundStartedGameEvent) targetEvent;
			clone.roundNum = roundNum;
			clone.timeStamp = timeStamp;
		}
	}

	/// <summary>
	/// Событие окончания раунда
	/// </summary>
	[ProtoContract]
	public class RoundFinishedGameEvent : GameEventBase
	{
		[ProtoMember(1)] public int roundNum;

		public RoundFinishedGameEvent()
		{
			eventType = (byte) BaseGameEventType.RoundFinished;
		}

		public override ProtoEvent MakeClone()
		{
			var clone = new RoundFinishedGameEvent();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			base.CopyParametersTo(targetEvent);
			var clone = (RoundFinishedGameEvent) targetEvent;
			clone.roundNum = roundNum;
		}
	}
}
