/*
 * Base for serializable operation requests carrying an operation code, room id and request id,
 * cloned through an overridable CopyParametersTo. ProtobufBindings registers its concrete
 * subtypes.
 */
using ProtoBuf;
using Framework.Photon.Requests;
using Framework.Photon.Requests.DB;

namespace Framework.Photon
{
	[ProtoContract]
	public class ProtoOperationRequest 
	{
		public ProtoOperationRequest()
		{
		}

		// Fields of every request.

		[ProtoMember(1)]
		public byte opCode {
			get;
			set;
		}

		[ProtoMember(2)]
		public string roomId {
			get;
			set;
		}

		/// <summary>
		/// ProtoOperationResponse has the same field under the same wire number, which lets a
		/// response carry its request's id.
		/// </summary>
		[ProtoMember(3)]
		public int requestId {
			get;
			set;
		}

		// Implementation.

		public virtual ProtoOperationRequest MakeClone()
		{
			ProtoOperationRequest clone = new ProtoOperationRequest();
			CopyParametersTo(clone);
			
			return clone;
		}

		protected virtual void CopyParametersTo(ProtoOperationRequest target)
		{
			target.opCode = opCode;
			target.roomId = roomId;
			target.requestId = requestId;
		}

		public override string ToString()
		{
			return string.Format("[{0} opCode={1}, roomId={2}, requestId={3}]", GetType().Name, opCode, roomId, requestId);
		}
	}
}
