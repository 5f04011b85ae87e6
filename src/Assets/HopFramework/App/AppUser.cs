/*
 * Holds the signed-in user's state: auth data, social data, a ValueCollection of resources and a
 * Repository. LoginTask supplies the auth and social data. InitUserData loads resource values, and
 * GetUserData returns them together with the user id.
 */
using Framework.Common;
using Framework.Common.Collections;
using Framework.Photon.Data.Users;
using UnityEngine;

namespace ClientFramework.App
{
	public class AppUser
	{
		protected UserAuthData _authData;
		
		public AppUser()
		{
			repository = new Repository();
			resources = new ValueCollection();
			
			resources.eventMessenger.AddListener((int) CollectionEvents.ValueChanged, OnResourceChangedEvent);
		}
		
		public bool isDisposed {get; private set;}
		
		public string userId 
		{
			get
			{
				// userId stays null until InitAuthData has supplied auth data.
				return _authData != null ? _authData.userId : null;
			}
		}
		
		public UserSocialData socialData {get; protected set;}
		
		public ValueCollection resources {get; protected set;}
		
		public Repository repository {get; protected set;}
		
		public void InitAuthData(UserAuthData authData)
		{
			_authData = authData;
		}
		
		public void InitSocialData(UserSocialData socialData)
		{
			this.socialData = socialData;
		}

		public virtual void InitUserData(AppUserData userData)
		{
			string resStr = string.Empty;
			if (userData.resources != null)
			{
				foreach (string k in userData.resources.Keys)
				{
					// For example, resources {gold: 5, gems: 2} produce " gold=5 gems=2" in the
					// log line.
					resStr += " " + k + "=" + userData.resources[k];
				}
			}
			
			Debug.Log("InitUserData " + resStr);

			if (userData.resources != null)
			{
				// Resource values are applied only when the incoming data has a resources map;
				// otherwise the current values stay.
				resources.SetValues(userData.resources);
			}
		}

		public virtual AppUserData GetUserData()
		{
			return new AppUserData
			{
				id = userId,
				resources = resources.GetAllValues()
			};
		}

		public virtual UserAuthData GetAuthData()
		{
			return _authData.MakeClone();
		}
		
		private void OnResourceChangedEvent(IEvent @event)
		{
		}

		public virtual void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			
			isDisposed = true;
			
			// The listener is removed before resources is dropped so that the collection no longer
			// refers to this user.
			resources.eventMessenger.RemoveListener((int) CollectionEvents.ValueChanged, OnResourceChangedEvent);
			resources = null;
			
			repository.Dispose();
			repository = null;
		}
	}
}
