// Stand-in for Unity's engine (UnityEngine): colliders, plain shapes known by their world bounds.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// The first Rigidbody on this object or up its parents (Unity's compound body).
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent(typeof(Rigidbody)) as Rigidbody;
					if (rb) return rb;
				}
				return null;
			}
		}

		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// A sphere in world space (centre, radius), or radius < 0 for a box (its bounds).
		internal virtual float WorldSphere(out Vector3 center) { center = Vector3.zero; return -1f; }

		internal bool Live { get { return this && m_Enabled && gameObject.activeInHierarchy; } }

		internal static Vector3 Abs(Vector3 v) { return new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z)); }
		internal static float MaxAbs(Vector3 v) { v = Abs(v); return System.Math.Max(v.x, System.Math.Max(v.y, v.z)); }
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Center = Vector3.zero, m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		// The rotated, scaled box, enclosed in an axis-aligned box.
		internal override Bounds WorldBounds()
		{
			Transform t = transform;
			Vector3 e = Abs(Vector3.Scale(m_Size * 0.5f, t.lossyScale));
			Quaternion r = t.rotation;
			Vector3 ax = Abs(r * new Vector3(e.x, 0f, 0f)), ay = Abs(r * new Vector3(0f, e.y, 0f)), az = Abs(r * new Vector3(0f, 0f, e.z));
			return new Bounds(t.TransformPoint(m_Center), (ax + ay + az) * 2f);
		}
	}

	public class SphereCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override float WorldSphere(out Vector3 c)
		{
			c = transform.TransformPoint(m_Center);
			return m_Radius * MaxAbs(transform.lossyScale);
		}

		internal override Bounds WorldBounds()
		{
			Vector3 c;
			float r = WorldSphere(out c);
			return new Bounds(c, Vector3.one * (2f * r));
		}
	}
}
