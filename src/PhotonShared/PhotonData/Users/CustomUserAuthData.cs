/*
 * Authentication data for the "custom" auth type, checked by comparing session keys and cloned
 * together with the user name.
 */
using ProtoBuf;

namespace Framework.Photon.Data.Users
{
	[ProtoContract]
	public class CustomUserAuthData : UserAuthData 
	{
		public CustomUserAuthData()
		{
			authType = "custom";
		}

		/// <summary>
		/// Returns true only for another CustomUserAuthData with an equal sessionKey under ordinal
		/// string equality. Two null keys also count as equal, and a null argument or any other
		/// subtype gives false.
		/// </summary>
		public override bool Validate(UserAuthData otherAuthData)
		{
			CustomUserAuthData other = otherAuthData as CustomUserAuthData;
			if(other != null && other.sessionKey == sessionKey)
				return true;

			return false;
		}

		public override UserAuthData MakeClone()
		{
			return new CustomUserAuthData
					{
						authType = authType,
						userId = userId,

						sessionKey = sessionKey,
						userName = userName,
					};
		}

		public override string ToString()
		{
			return string.Format("[CustomUserAuthData userId={0}, sessionKey={1} userName={2}]",
								 userId, sessionKey, userName);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string sessionKey;

		[ProtoMember(2)]
		public string userName;
	}
}
