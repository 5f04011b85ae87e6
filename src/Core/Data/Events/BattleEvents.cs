/*
 * Events that open and close a battle, carrying either the game data or the result; each clone
 * copies the base fields and then deep-copies its payload.
 */
using System;
using Framework.Photon;
using ProtoBuf;


namespace Framework.GameCore.Data.Events
{
	/// <summary>
	/// Событие начала боя
	/// </summary>
	[ProtoContract]
	public class BattleStartedGameEvent : GameEventBase
	{
		[ProtoMember(1)] public GameDataBase gameData;

		public BattleStartedGameEvent()
		{
			// Runs after GameEventBase's constructor, so it replaces the generic game-event code
			// with the battle-start code.
			eventType = (byte) BaseGameEventType.BattleStarted;
		}

		public override ProtoEvent MakeClone()
		{
			var clone = new BattleStartedGameEvent();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			base.CopyParametersTo(targetEvent);
			var clone = (BattleStartedGameEvent) targetEvent;
			// Cloning needs gameData; a null payload throws here instead of producing a clone
			// without data.
			if (gameData == null)
				throw new Exception();
			clone.gameData = gameData.MakeClone();
		}

		public override string ToString()
		{
			return string.Format("[{0} eventType={1}, roomId={2}, gameData={3}]", GetType().Name, eventType, roomId, gameData);
		}
	}

	/// <summary>
	/// Событие окончания боя
	/// </summary>
	[ProtoContract]
	public class BattleFinishedGameEvent : GameEventBase
	{
		[ProtoMember(1)] public BattleResultBase battleResult;

		public BattleFinishedGameEvent()
		{
			eventType = (byte) BaseGameEventType.BattleFinished;
		}

		public override ProtoEvent MakeClone()
		{
			var clone = new BattleFinishedGameEvent();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoEvent targetEvent)
		{
			base.CopyParametersTo(targetEvent);
			var clone = (BattleFinishedGameEvent) targetEvent;
			// Requires battleResult to be set, since a null result makes this call throw.
			clone.battleResult = battleResult.MakeClone();
		}
	}
}
