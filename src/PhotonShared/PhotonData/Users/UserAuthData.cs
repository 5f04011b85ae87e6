/*
 * Base authentication data with an auth type string and a user id. ProtoInclude 1001 and 1002 let
 * the fb and custom subtypes travel as this type.
 */
using ProtoBuf;

namespace Framework.Photon.Data.Users
{
	[ProtoContract]
	[ProtoInclude(1001, typeof(FBUserAuthData))]
	[ProtoInclude(1002, typeof(CustomUserAuthData))]
	public class UserAuthData
	{
		public UserAuthData()
		{
		}

		/// <summary>
		/// The base check accepts any input, including null; subtypes narrow it to their own
		/// credential.
		/// </summary>
		public virtual bool Validate(UserAuthData otherAuthData)
		{
			return true;
		}

		public virtual UserAuthData MakeClone()
		{
			return new UserAuthData
					{
						authType = authType,
						userId = userId,
					};
		}

		public override string ToString()
		{
			return string.Format("[UserAuthData userId={0}]", userId);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string authType;

		[ProtoMember(2)]
		public string userId;
	}
}
