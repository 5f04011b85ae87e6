/*
 * Base login data with an auth type and a user id. ProtoInclude 1001 and 1002 carry
 * FBUserLoginData and CustomUserLoginData through this type.
 */
using ProtoBuf;

namespace Framework.Photon.Data.Users
{
	[ProtoContract]
	[ProtoInclude(1001, typeof(FBUserLoginData))]
	[ProtoInclude(1002, typeof(CustomUserLoginData))]
	public class UserLoginData 
	{
		public UserLoginData()
		{
		}

		/// <summary>
		/// Subtypes override this so the clone keeps their type and their credential field.
		/// </summary>
		public virtual UserLoginData MakeClone()
		{
			return new UserLoginData
					{
						authType = authType,
						userId = userId,
					};
		}

		public override string ToString()
		{
			return string.Format("[UserLoginData userId={0}]", userId);
		}

		// -------------------------------------
		
		[ProtoMember(1)]
		public string authType;

		[ProtoMember(2)]
		public string userId;
	}
}
