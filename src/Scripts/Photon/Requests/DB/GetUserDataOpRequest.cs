/*
 * Protobuf request for user data with no fields of its own. The constructor sets the GetUserData
 * op code, and a clone carries the base fields only, copied by the inherited CopyParametersTo.
 */
using System;
using ProtoBuf;

namespace Framework.Photon.Requests.DB
{
	[ProtoContract]
	public class GetUserDataOpRequest : ProtoOperationRequest
	{
		public GetUserDataOpRequest()
			: base()
		{
			opCode = (byte) CommonOpCode.GetUserData;
		}

		public override ProtoOperationRequest MakeClone()
		{
			GetUserDataOpRequest clone = new GetUserDataOpRequest();
			CopyParametersTo(clone);
			return clone;
		}

		public override string ToString()
		{
			return String.Format(
				"[GetUserDataOpRequest opCode={0}, roomId={1}, requestId={2}]",
				opCode, roomId, requestId);
		}
	}
}
