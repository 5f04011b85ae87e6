/*
 * Battle settings serialised with protobuf: a turn time limit and an AFK kick delay. Cloning
 * copies the base settings first and then these two fields.
 */
using Framework.GameCore.Data;
using ProtoBuf;

namespace Games.Duel.Core.Data
{
	[ProtoContract]
	public class BattleRules : BattleRulesBase
	{
        [ProtoMember(1)]
        public int turnTimeLimit;

        [ProtoMember(2)]
        public int afkKickDelay;

		public BattleRules() {}

        public override BattleRulesBase MakeClone()
		{
            var clone = new BattleRules();
            this.CopyParametersTo( clone );
			return clone;
		}

        protected override void CopyParametersTo( BattleRulesBase target )
		{
            base.CopyParametersTo( target );

            // The cast assumes the target is a BattleRules. ToString formats both values for logs.
            var t = target as BattleRules;
            t.turnTimeLimit = this.turnTimeLimit;
            t.afkKickDelay = this.afkKickDelay;
        }

        public override string ToString()
        {
            return string.Format("[BattleRules turnTimeLimit={0} afkKickDelay={1}]", turnTimeLimit, afkKickDelay);
        }
	}
}
