// Stand-in for the Unity engine's Transform and RectTransform (headless hierarchy and positions), see README.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Parent and child links with local position, rotation and scale. World values are worked out
	/// on each read by composing up the parent chain, and written back by inverting that
	/// composition. SetParent keeps both sides of the link consistent and reports activity changes
	/// to the scene.
	/// </summary>
	public class Transform : Component
	{
		internal Transform parentValue;
		internal List<Transform> children = new List<Transform>();

		internal Transform()
		{
			localRotation = Quaternion.identity;
			localScale = Vector3.one;
		}

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }

		internal Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get
			{
				if (parentValue == null)
				{
					return localPosition;
				}
				return parentValue.position + parentValue.rotation * Vector3.Scale(parentValue.lossyScale, localPosition);
			}
			set
			{
				if (parentValue == null)
				{
					localPosition = value;
					return;
				}
				localPosition = Vector3.Unscale(Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position), parentValue.lossyScale);
			}
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// A root transform keeps its place here, while Unity would move it to the end of the
		/// scene's root order.
		/// </summary>
		public void SetAsLastSibling()
		{
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
				parentValue.children.Add(this);
			}
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		// Keeps the world position, rotation and scale when worldPositionStays; OnEnable / OnDisable when activity changes.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, parentValue))
			{
				return;
			}
			for (var p = parent; p != null; p = p.parentValue)
			{
				if (p == this)
				{
					Debug.LogError("SetParent: " + name + " cannot be its own descendant");
					return;
				}
			}
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
			}
			parentValue = parent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
			if (worldPositionStays)
			{
				localScale = parent == null ? worldScale : Vector3.Unscale(worldScale, parent.lossyScale);
				rotation = worldRotation;
				position = worldPosition;
			}
			Scene.ActiveChanged(gameObject, wasActive);
		}

		// "a/b": a child named a, then its child named b (inactive ones too).
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (var child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		internal void CopyFrom(Transform other)
		{
			localPosition = other.localPosition;
			localRotation = other.localRotation;
			localScale = other.localScale;
			parentValue = other.parentValue;
			children = other.children;
		}
	}

	public class RectTransform : Transform
	{
		internal RectTransform()
		{
		}

		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
	}
}
