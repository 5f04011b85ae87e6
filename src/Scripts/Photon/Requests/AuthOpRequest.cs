/*
 * Protobuf message for the authentication operation. It carries the user's auth data as field 1,
 * and its constructor sets the common Auth op code. MakeClone builds a new instance and copies the
 * base fields, plus a copy made with MakeClone of the auth data.
 */
using System;

using Framework.Photon.Data.Users;
using ProtoBuf;
using UnityEngine;
using Framework.GameCore.Data;

namespace Framework.Photon.Requests
{
	[ProtoContract]
	public class AuthOpRequest : ProtoOperationRequest
	{
		[ProtoMember(1)]
		public UserAuthData authData;

		public AuthOpRequest()
			: base()
		{
			opCode = (byte) CommonOpCode.Auth;
		}

		public override ProtoOperationRequest MakeClone()
		{
			var clone = new AuthOpRequest();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationRequest target)
		{
			base.CopyParametersTo(target);

			var realTarget = (AuthOpRequest)target;
			// A null authData stays null in the clone.
			if (authData != null)
			{
				realTarget.authData = authData.MakeClone();
			}
		}

		public override string ToString()
		{
			return String.Format(
				"[AuthOpRequest opCode={0}, roomId={1}, requestId={2}, authData={3}]",
				opCode, roomId, requestId, authData);
		}
	}
}
