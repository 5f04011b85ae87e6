/*
 * Login data for the "fb" auth type, carrying an access token through UserLoginData as
 * ProtoInclude 1001.
 */
using ProtoBuf;

namespace Framework.Photon.Data.Users
{
	[ProtoContract]
	public class FBUserLoginData : UserLoginData
	{
		public FBUserLoginData()
		{
			authType = "fb";
		}

		public override UserLoginData MakeClone()
		{
			return new FBUserLoginData
					{
						authType = authType,
						userId = userId,

						accessToken = accessToken,
					};
		}

		public override string ToString()
		{
			// Only the user id is shown, so the token stays out of the text.
			return string.Format("[FBUserLoginData userId={0}]", userId);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string accessToken;
	}
}
