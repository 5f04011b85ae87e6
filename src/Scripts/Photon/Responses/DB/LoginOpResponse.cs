/*
 * Protobuf login response carrying auth data as field 1 and a long timestamp as field 2. Its
 * constructor sets no op code. Cloning copies the base fields and the timestamp, and clones the
 * auth data only when it is present. ToString prints the auth data but not the timestamp.
 */
using System;

using Framework.GameCore.Data;
using Framework.Photon.Data;
using Framework.Photon.Data.Users;
using ProtoBuf;

namespace Framework.Photon.Responses.DB
{
	[ProtoContract]
	public class LoginOpResponse : ProtoOperationResponse
	{
		[ProtoMember(1)]
		public UserAuthData authData;

		[ProtoMember(2)]
		public long timeStamp;

		public LoginOpResponse()
		{
		}

		public override ProtoOperationResponse MakeClone()
		{
			LoginOpResponse clone = new LoginOpResponse();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationResponse target)
		{
			base.CopyParametersTo(target);

			var realTarget = (LoginOpResponse)target;
			if (authData != null)
			{
				realTarget.authData = authData.MakeClone();
			}
			realTarget.timeStamp = this.timeStamp;
		}

		public override string ToString()
		{
			return String.Format(
				"[LoginOpResponse opCode={0}, roomId={1}, requestId={2}, returnCode={3}, authData={4}]",
				opCode, roomId, requestId, returnCode, authData);
		}
	}
}
