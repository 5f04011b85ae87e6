/*
 * Login data for the "custom" auth type, adding a password to the base auth type and user id.
 */
using ProtoBuf;

namespace Framework.Photon.Data.Users
{
	[ProtoContract]
	public class CustomUserLoginData : UserLoginData
	{
		public CustomUserLoginData()
		{
			authType = "custom";
		}

		public override UserLoginData MakeClone()
		{
			return new CustomUserLoginData
					{
						authType = authType,
						userId = userId,
						
						password = password,
					};
		}

		public override string ToString()
		{
			// Only the user id goes into the text, so logging this object leaves out the password.
			return string.Format("[CustomUserLoginData userId={0}]", userId);
		}

		// -------------------------------------
		
		[ProtoMember(1)]
		public string password;
	}
}
