/*
 * Protobuf response to authentication carrying a long timestamp as field 1. Its constructor sets
 * no op code, and cloning copies the base fields and the timestamp.
 */
using ProtoBuf;
using Framework.Photon.Data;

namespace Framework.Photon.Responses
{
	[ProtoContract]
	public class AuthOpResponse : ProtoOperationResponse
	{
		[ProtoMember(1)]
		public long timeStamp;

		public AuthOpResponse()
		{
		}

		public override ProtoOperationResponse MakeClone()
		{
			AuthOpResponse clone = new AuthOpResponse();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationResponse target)
		{
			base.CopyParametersTo(target);

			var realTarget = (AuthOpResponse)target;
			realTarget.timeStamp = this.timeStamp;
		}
	}
}
