/*
 * Player identity record that clones by copying its id and both names.
 */
using ProtoBuf;


namespace Framework.GameCore.Data
{
	/// <summary>
	/// Представляет данные об игроке
	/// </summary>
	[ProtoContract]
	public class PlayerDataBase
	{
		[ProtoMember(1)] public int id;

	    [ProtoMember(2)] public string userId;

        [ProtoMember(3)] public string userName;

		/// <summary>
		/// A subclass with more fields overrides this method to create its own type, and overrides
		/// CopyParametersTo to copy its extra fields after calling the base copy.
		/// </summary>
		public virtual PlayerDataBase MakeClone()
		{
			var target = new PlayerDataBase();
			CopyParametersTo(target);
			return target;
		}

		protected virtual void CopyParametersTo(PlayerDataBase target)
		{
		    target.id = id;
		    target.userId = userId;
		    target.userName = userName;
		}
	}
}
