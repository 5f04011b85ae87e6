/*
 * Serializable application user with an id and a map of string keys to integer resource amounts,
 * cloned through an overridable CopyParametersTo.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Framework.Photon.Data.Users
{
	/**
	 * Наш позьзователь с точки зрения нашего приложения.
	 * 
	 */
	[ProtoContract]
	public class AppUserData
	{
		public AppUserData()
		{}

		public virtual AppUserData MakeClone()
		{
			AppUserData clone = new AppUserData();
			CopyParametersTo(clone);

			return clone;
		}
		
		protected virtual void CopyParametersTo(AppUserData target)
		{
			target.id = id;
			// The map is copied into a new dictionary, so changing the clone's amounts leaves the
			// source unchanged; null stays null.
			target.resources = (resources != null) ? new Dictionary<string, int>(resources) : null;
		}

		public override string ToString()
		{
			// Only the number of resource entries is printed, and 0 when the map is null.
			return string.Format("[AppUserData id={0} resources={1}]", id, (resources != null ? resources.Count : 0));
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string id;

		[ProtoMember(2)]
		public Dictionary<string, int> resources;
	}
}
