/*
 * Base for serializable events with an event type code, a room id and a creation timestamp.
 * Subclasses set eventType in their constructors and extend MakeClone and CopyParametersTo for
 * their own fields.
 */
using System;

using ProtoBuf;
using Framework.Common;

namespace Framework.Photon
{
	[ProtoContract]
	public class ProtoEvent : IEvent
	{
		public ProtoEvent()
		{
			// Local-time ticks in 100-nanosecond units; a clone overwrites this with the source's
			// value.
			timestamp = DateTime.Now.Ticks;
		}

		// IEvent impl.

		[ProtoMember(1)]
		public int eventType {
			get;
			set;
		}

		[ProtoMember(2)]
		public string roomId {
			get;
			set;
		}

		[ProtoMember(3)]
		public long timestamp {
			get;
			set;
		}

		// Implementation.

		public virtual ProtoEvent MakeClone()
		{
			ProtoEvent clone = new ProtoEvent();
			CopyParametersTo(clone);
			
			return clone;
		}

		/// <summary>
		/// Subclass overrides call this first and then copy their own fields onto the same target.
		/// </summary>
		protected virtual void CopyParametersTo(ProtoEvent targetEvent)
		{
			targetEvent.eventType = eventType;
			targetEvent.roomId = roomId;
			targetEvent.timestamp = timestamp;
		}

		public override string ToString()
		{
			return string.Format("[{0} eventType={1}, roomId={2} timestamp={3}]", GetType().Name, eventType, roomId, timestamp);
		}


	}
}
