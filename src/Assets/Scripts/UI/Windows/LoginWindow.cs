/*
 * Modal login window loaded from a Resources prefab. It finds its user id field, password field
 * and login button by child path and prefills the user id stored under LastUser. A click with a
 * non-empty user id passes both values to the callback and closes the window.
 */
using UnityEngine;
using System;
using ClientFramework.UI.Windows;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App.UI.Windows
{
	public class LoginWindow : ModalWindow
	{
		protected InputField _userIdInput;
		protected InputField _passwordInput;
		
		protected Button _okButton;

		private Action<String, String> _onOk;
		
		public LoginWindow()
		{
		}
		
		public static LoginWindow Create(Action<String, String> onOk = null)
		{
			Debug.Log("LoginWindow.Create");
			
			LoginWindow window = Create<LoginWindow>("App/UI/Windows/LoginWindow");
			
			window.SetCallback(onOk);
			
			return window;
		}

		protected override Boolean Initialize()
		{
			if (!base.Initialize())
			{
				return false;
			}
			
			Debug.Log("LoginWindow.Init");
			
			_userIdInput = rectTransform.Find("LoginPanel/LoginInput").GetComponent<InputField>();
			_passwordInput = rectTransform.Find("LoginPanel/PasswordInput").GetComponent<InputField>();
			
			_okButton = rectTransform.Find("LoginPanel/LoginButton").GetComponent<Button>();

			_okButton.onClick.AddListener(OnOkButtonClick);

			// GetString returns an empty string for a missing key, so on a first launch the field
			// starts empty.
			_userIdInput.text = PlayerPrefs.GetString("LastUser") ?? String.Empty;
			_passwordInput.text = String.Empty;

			return true;
		}

		protected void SetCallback(Action<String, String> onOk = null)
		{
			if (onOk != null)
			{
				// A null onOk leaves any callback already set in place.
				_onOk = onOk;
			}
		}

		private void OnOkButtonClick()
		{
			String userId = _userIdInput.text;
			String password = _passwordInput.text;

			if (String.IsNullOrEmpty(userId))
			{
				// An empty user id keeps the window open; an empty password is allowed.
				return;
			}

			Debug.Log("Login as " + userId);

			if (_onOk != null)
			{
				_onOk(userId, password);
			}

			// The window closes itself after reporting, so the owner does not need to close it.
			Dispose();
		}

		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}

			_okButton.onClick.RemoveListener(OnOkButtonClick);
			_okButton = null;
			
			_userIdInput = null;
			_passwordInput = null;
			
			_onOk = null;

			base.Dispose();
		}
	}
}
