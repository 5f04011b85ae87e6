/*
 * Serializable battle description holding a name, a game type, rules and the players keyed by user
 * id. MakeClone creates the instance and fills it through CopyParametersTo, which subclasses can
 * extend to copy their own fields after the base ones.
 */
using System.Collections.Generic;
using ProtoBuf;

using Framework.GameCore.Data;
using Framework.GameCore;

namespace Framework.Photon.Data.Battle
{
	[ProtoContract]
	public class BattleDescriptionBase
	{
		public BattleDescriptionBase()
		{}

		/// <summary>
		/// A subclass overrides this to create its own type; otherwise the clone is a plain
		/// BattleDescriptionBase.
		/// </summary>
		public virtual BattleDescriptionBase MakeClone()
		{
			BattleDescriptionBase clone = new BattleDescriptionBase();

			CopyParametersTo(clone);

			return clone;
		}
		
		protected virtual void CopyParametersTo(BattleDescriptionBase target)
		{
			target.battleName = battleName;
			target.gameType = gameType;

			if(rules != null)
				target.rules = rules.MakeClone();

			// Each player is cloned, so the copy shares no player objects. A null source map
			// leaves the target with the empty map from its field initializer.
			if(players != null) {
				target.players = new Dictionary<string, PlayerDescriptionBase>();
				foreach(string userId in players.Keys)
					target.players[userId] = players[userId].MakeClone();
			}
		}

		public override string ToString()
		{
			return string.Format("[{0} gameType={1}, battleName={2}]", GetType().Name, gameType, battleName);
		}

		// -------------------------------------
		
		[ProtoMember(1)]
		public string battleName;

		/// <summary>
		/// Protobuf numbers, not declaration order, link fields on the wire, so 1, 6, 2 and 4 must
		/// stay as they are.
		/// </summary>
		[ProtoMember(6)]
		public string gameType;

		[ProtoMember(2)]
		public BattleRulesBase rules;

		[ProtoMember(4, IsRequired = false)]
		public Dictionary<string, PlayerDescriptionBase> players = new Dictionary<string, PlayerDescriptionBase>();
	}
}
