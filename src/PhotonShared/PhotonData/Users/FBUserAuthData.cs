/*
 * Authentication data for the "fb" auth type, holding an access token, carried through
 * UserAuthData as ProtoInclude 1001.
 */
using ProtoBuf;

namespace Framework.Photon.Data.Users
{
	[ProtoContract]
	public class FBUserAuthData : UserAuthData 
	{
		public FBUserAuthData()
		{
			authType = "fb";
		}

		/// <summary>
		/// Matches only another FBUserAuthData with an equal accessToken. A null argument or
		/// another subtype fails the as-cast and gives false.
		/// </summary>
		public override bool Validate(UserAuthData otherAuthData)
		{
			FBUserAuthData other = otherAuthData as FBUserAuthData;
			if(other != null) {
				if(other.accessToken == accessToken)
					return true;
			}

			return false;
		}

		public override UserAuthData MakeClone()
		{
			return new FBUserAuthData
					{
						authType = authType,
						userId = userId,

						accessToken = accessToken,
					};
		}

		public override string ToString()
		{
			return string.Format("[FBUserAuthData userId={0}, accessToken={1}]",
			                     userId, accessToken);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string accessToken;
	}
}
