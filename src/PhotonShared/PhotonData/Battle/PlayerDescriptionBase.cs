/*
 * Serializable description of one battle player: user id, display name and player type.
 */
using ProtoBuf;

using Framework.GameCore;

namespace Framework.Photon.Data.Battle
{
	[ProtoContract]
	public class PlayerDescriptionBase
	{
		public PlayerDescriptionBase()
		{}

		/// <summary>
		/// Virtual so a subclass can return its own type; here the three fields are copied into a
		/// new instance.
		/// </summary>
		public virtual PlayerDescriptionBase MakeClone()
		{
			return new PlayerDescriptionBase
					{
						userId = userId,
						userName = userName,

						type = type,
					};
		}

		public override string ToString()
		{
			return string.Format("[PlayerDescriptionBase userId={0} userName={1} type={2}]",
			                     userId, userName, type);
		}

		// -------------------------------------
		
		[ProtoMember(1)]
		public string userId;

		[ProtoMember(2)]
		public string userName;

		[ProtoMember(3)]
		public PlayerType type;
	}
}
