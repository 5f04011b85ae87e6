/*
 * Base for serializable operation responses: opCode, roomId and requestId as in requests, plus a
 * return code and an optional debug message. It is cloned through CopyParametersTo and extended by
 * the subtypes that ProtobufBindings registers.
 */
using ProtoBuf;
using Framework.Photon.Responses;
using Framework.Photon.Responses.DB;

namespace Framework.Photon
{
	[ProtoContract]
	public class ProtoOperationResponse 
	{
		public ProtoOperationResponse()
		{
		}

		// Fields of every response.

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

		[ProtoMember(3)]
		public int requestId {
			get;
			set;
		}

		[ProtoMember(4)]
		public short returnCode {
			get;
			set;
		}

		[ProtoMember(5)]
		public string debugMessage {
			get;
			set;
		}

		// Implementation.

		public virtual ProtoOperationResponse MakeClone()
		{
			ProtoOperationResponse clone = new ProtoOperationResponse();
			CopyParametersTo(clone);
			
			return clone;
		}

		/// <summary>
		/// Subclass overrides should call this so all five base fields reach the clone.
		/// </summary>
		protected virtual void CopyParametersTo(ProtoOperationResponse target)
		{
			target.opCode = opCode;
			target.roomId = roomId;

			target.requestId = requestId;
			target.returnCode = returnCode;
			target.debugMessage = debugMessage;
		}

		public override string ToString()
		{
			// The type name here is fixed text, unlike in ProtoOperationRequest, so a subtype
			// prints as ProtoOperationResponse unless it overrides ToString.
			return string.Format("[ProtoOperationResponse opCode={0}, roomId={1}, requestId={2}, returnCode={3}, debugMessage={4}]",
			                     opCode, roomId, requestId, returnCode, debugMessage);
		}
		}
	}
