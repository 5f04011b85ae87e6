/*
 * Protobuf response carrying the user's app data as field 1. Its constructor sets no op code.
 * MakeClone copies the base fields and clones the user data when it is present, leaving it null
 * otherwise.
 */
using System;

using Framework.Photon.Data.Users;
using ProtoBuf;

namespace Framework.Photon.Responses.DB
{
	[ProtoContract]
	public class GetUserDataOpResponse : ProtoOperationResponse
	{
		[ProtoMember(1)]
		public AppUserData userData;

		public GetUserDataOpResponse()
		{
		}

		public override ProtoOperationResponse MakeClone()
		{
			GetUserDataOpResponse clone = new GetUserDataOpResponse();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationResponse target)
		{
			base.CopyParametersTo(target);

			var realTarget = (GetUserDataOpResponse)target;
			if (userData != null)
			{
				realTarget.userData = userData.MakeClone();
			}
		}

		public override string ToString()
		{
			return String.Format(
				"[GetUserDataOpResponse opCode={0}, roomId={1}, requestId={2}, returnCode={3}, userData={4}]",
				opCode, roomId, requestId, returnCode, userData);
		}
	}
}
