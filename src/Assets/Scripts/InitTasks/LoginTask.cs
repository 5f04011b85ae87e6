/*
 * Initialization task that shows LoginWindow and logs in through the database mediator with the
 * entered credentials and the app version. On success it stores the auth data and social data
 * built from it on the app user, remembers the user id in PlayerPrefs and completes; a failed
 * login fails the task.
 */
using Framework.Common.Tasks;
using App.DB;
using App.UI.Windows;
using Framework.Photon.Data.Users;
using UnityEngine;

namespace App.InitTasks
{
	public class LoginTask : TaskBase
	{
		private LoginWindow _loginWindow;

		public LoginTask()
		{
		}
		
		public override void Start()
		{
			base.Start();

			_loginWindow = LoginWindow.Create(OnGetLoginData);
		}
		
		private void OnGetLoginData(string userId, string password)
		{
			Debug.Log("OnGetLoginData " + userId);

			HopDBMediator dbMediator = HopApplication.instance.dbMediator;
			
			CustomUserLoginData loginData = new CustomUserLoginData();
			loginData.userId = userId;
			loginData.password = password;
			
			dbMediator.Login(loginData, AppSettings.appVersion, OnLoginResult);
		}
		
		private void OnLoginResult(bool success, UserAuthData authData)
		{
			// The reply can arrive after the task was disposed, and it is then ignored.
			if (isDisposed)
			{
				return;
			}
			
			if (!success)
			{
				Debug.Log("Login failed");
				
				Fail();
				
				return;
			}

			// Expects CustomUserAuthData; the cast throws for any other type.
			CustomUserAuthData customAuthData = (CustomUserAuthData) authData;
			
			Debug.Log("OnLoginResult " +  authData.userId + " " +  customAuthData.userName);

			HopApplication.instance.appUser.InitAuthData(customAuthData);
			
			// init social data
			UserSocialData socialData = new UserSocialData();
			socialData.userId = customAuthData.userId;
			socialData.nickName = customAuthData.userName;

			HopApplication.instance.appUser.InitSocialData(socialData);
			
			// LoginWindow reads this key to prefill the user id on the next launch.
			PlayerPrefs.SetString("LastUser", authData.userId);

			Complete();
		}

		public override void Dispose()
		{
			// LoginWindow disposes itself after OK and returns early on a second Dispose, so this
			// covers a window that is already closed as well as an open one.
			if (_loginWindow != null)
			{
				_loginWindow.Dispose();
				_loginWindow = null;
			}
			
			base.Dispose();
		}
	}
}
