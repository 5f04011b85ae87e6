// Stand-in for the Unity engine's Object (headless): names, Instantiate, Destroy and Unity's "destroyed equals null", see README.
namespace UnityEngine
{
	public class Object
	{
		string _name;

		// Set when the object is really gone (at the end of the frame of its Destroy).
		internal bool destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Destroy takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			if ((object)obj != null)
			{
				Scene.QueueDestroy(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static Object Instantiate(Object original)
		{
			return Scene.Instantiate(original, null);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Scene.Instantiate(original, null);
		}
	}
}
