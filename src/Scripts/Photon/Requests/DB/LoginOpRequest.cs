/*
 * Protobuf login request carrying login data as field 1 and the app version as field 2 under the
 * common Login op code. MakeClone copies the base fields and clones each of the two objects
 * separately. A null member stays null, so either one may be missing without the other.
 */
using System;

using Framework.Photon.Data.Users;
using ProtoBuf;
using UnityEngine;
using Framework.GameCore.Data;

namespace Framework.Photon.Requests.DB
{
	[ProtoContract]
	public class LoginOpRequest : ProtoOperationRequest
	{
		[ProtoMember(1)]
		public UserLoginData loginData;

		[ProtoMember(2)]
		public VersionData appVersion;

		public LoginOpRequest()
			: base()
		{
			opCode = (byte) CommonOpCode.Login;
		}

		public override ProtoOperationRequest MakeClone()
		{
			var clone = new LoginOpRequest();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationRequest target)
		{
			base.CopyParametersTo(target);

			var realTarget = (LoginOpRequest)target;
			if (loginData != null)
			{
				realTarget.loginData = loginData.MakeClone();
			}
			if(appVersion != null)
			{
				realTarget.appVersion = appVersion.MakeClone();
			}
		}

		public override string ToString()
		{
			return String.Format(
				"[LoginOpRequest opCode={0}, roomId={1}, requestId={2}, loginData={3}, appVersion={4}]",
				opCode, roomId, requestId, loginData, appVersion);
		}
	}
}
