/*
 * Serializable social profile made of a user id, names, nickname and photo URL, with a display
 * name worked out from the names.
 */
using ProtoBuf;

namespace Framework.Photon.Data.Users
{
	[ProtoContract]
	public class UserSocialData 
	{
		public UserSocialData()
		{
		}

		/// <summary>
		/// Joins first and last name with a space, or uses the first name alone, and falls back to
		/// nickName when firstName is empty. A last name without a first name is ignored, so an
		/// empty first name with both other fields set gives the nickname.
		/// </summary>
		public string screenName {
			get {
				if(!string.IsNullOrEmpty(firstName)) {
					if(!string.IsNullOrEmpty(lastName))
						return firstName + " " + lastName;
					else
						return firstName;
				}

				return nickName;
			}
		}
		
		public virtual UserSocialData MakeClone()
		{
			return new UserSocialData
					{
						userId = userId,

						firstName = firstName,
						lastName = lastName,
						nickName = nickName,

						photoUrl = photoUrl,
					};
		}

		public override string ToString()
		{
			return string.Format("[UserSocialData screenName={0}]", screenName);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string userId;

		[ProtoMember(2)]
		public string firstName;

		[ProtoMember(3)]
		public string lastName;

		[ProtoMember(4)]
		public string nickName;
		
		[ProtoMember(5)]
		public string photoUrl;
	}
}
