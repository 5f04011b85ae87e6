/*
 * Battle settings holding an army power limit, a turn time limit and an AFK kick delay, serialized
 * with protobuf-net. MakeClone creates a new instance and lets CopyParametersTo copy the base
 * fields first and then these three.
 */
using ProtoBuf;

namespace Games.Heroes.Core.Data
{
	[ProtoContract]
	public class BattleRules : Framework.GameCore.Data.BattleRulesBase
	{
		[ProtoMember(1)]
		public int armyPowerLimit;

		[ProtoMember(2)]
		public int turnTimeLimit;

		[ProtoMember(3)]
		public int afkKickDelay;

		public override Framework.GameCore.Data.BattleRulesBase MakeClone()
		{
			var target = new BattleRules();
			CopyParametersTo(target);
			return target;
		}

		protected override void CopyParametersTo(Framework.GameCore.Data.BattleRulesBase target)
		{
			base.CopyParametersTo(target);
			// The cast relies on the target being a BattleRules, which MakeClone guarantees.
			var targetRules = (BattleRules) target;
			targetRules.armyPowerLimit = armyPowerLimit;
			targetRules.turnTimeLimit = turnTimeLimit;
			targetRules.afkKickDelay = afkKickDelay;
		}

		public override string ToString()
		{
			return string.Format("[BattleRules turnTimeLimit={0} afkKickDelay={1}]", turnTimeLimit, afkKickDelay);
		}
	}
}
