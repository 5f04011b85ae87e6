/*
 * Base for battle rule sets, copied through MakeClone; subclasses extend the empty
 * CopyParametersTo hook to copy their own fields.
 */
using ProtoBuf;


namespace Framework.GameCore.Data
{
	[ProtoContract]
	public abstract class BattleRulesBase
	{
		#region Публичные методы

		public abstract BattleRulesBase MakeClone();

		#endregion



		#region Защищенные методы

		protected virtual void CopyParametersTo(BattleRulesBase target)
		{}

		#endregion
	}

}
