// Stand-in for Unity's engine (UnityEngine): CharacterController, an upright capsule moved by Move and stopped by solid colliders.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public class CharacterController : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f, m_Height = 2f, m_StepOffset = 0.3f;
		bool m_IsGrounded;
		Vector3 m_Velocity;
		CollisionFlags m_Flags;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public float stepOffset { get { return m_StepOffset; } set { m_StepOffset = value; } }
		public bool isGrounded { get { return m_IsGrounded; } }
		public Vector3 velocity { get { return m_Velocity; } }
		public CollisionFlags collisionFlags { get { return m_Flags; } }

		// The capsule stays upright whatever the rotation; scale widens (x, z) and lengthens (y) it.
		internal override Bounds WorldBounds()
		{
			Vector3 s = Abs(transform.lossyScale);
			float r = m_Radius * System.Math.Max(s.x, s.z);
			float h = System.Math.Max(m_Height * s.y * 0.5f, r);
			return new Bounds(transform.TransformPoint(m_Center), new Vector3(r, h, r) * 2f);
		}

		// Sideways first, then up/down; each axis stops at the first solid collider in the way.
		// A sideways stop at a ledge no higher than stepOffset above the feet steps up onto it.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("CharacterController.Move called on inactive controller");
				return CollisionFlags.None;
			}
			Vector3 start = transform.position;
			List<Collider> obstacles = Physics.Solids(this, gameObject.layer);
			List<Bounds> boxes = new List<Bounds>(obstacles.Count);
			for (int i = 0; i < obstacles.Count; i++) boxes.Add(obstacles[i].WorldBounds());
			Bounds box = WorldBounds();
			// Colliders already overlapping at the start are let go, so nothing gets stuck.
			for (int i = boxes.Count - 1; i >= 0; i--)
				if (Physics.Penetrates(box, boxes[i])) { boxes.RemoveAt(i); obstacles.RemoveAt(i); }

			CollisionFlags flags = CollisionFlags.None;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			Vector3 moved = Vector3.zero;
			// Each axis moves on its own: x, then z, then y, against axis-aligned boxes. Unity
			// instead sweeps the capsule along the whole motion and slides along whatever it
			// meets.
			int[] order = { 0, 2, 1 };
			foreach (int axis in order)
			{
				float want = motion[axis];
				if (want == 0f) continue;
				int hit;
				float d = Physics.SweepAxis(box, axis, want, boxes, out hit);
				if (hit >= 0 && axis != 1 && TryStep(ref box, axis, want, boxes, ref moved))
					continue;
				Vector3 step = Vector3.zero;
				step[axis] = d;
				box.center += step;
				moved += step;
				if (hit < 0) continue;
				flags |= axis != 1 ? CollisionFlags.Sides : want < 0f ? CollisionFlags.Below : CollisionFlags.Above;
				Vector3 n = Vector3.zero;
				// The normal is always a unit axis pointing back against the blocked move. Unity
				// reports the surface normal at the contact point.
				n[axis] = want < 0f ? 1f : -1f;
				hits.Add(new ControllerColliderHit { collider = obstacles[hit], normal = n, moveDirection = motion.normalized });
			}
			transform.position = start + moved;
			float dt = Time.deltaTime;
			m_Velocity = dt > 0f ? moved / dt : Vector3.zero;
			m_Flags = flags;
			m_IsGrounded = (flags & CollisionFlags.Below) != 0;
			foreach (ControllerColliderHit h in hits)
				if (this && h.collider) gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
			return flags;
		}

		bool TryStep(ref Bounds box, int axis, float want, List<Bounds> boxes, ref Vector3 moved)
		{
			float feet = box.min.y, top = feet;
			Bounds probe = box;
			Vector3 shift = Vector3.zero;
			shift[axis] = want;
			probe.center += shift;
			foreach (Bounds b in boxes)
				if (Physics.Penetrates(probe, b)) top = System.Math.Max(top, b.max.y);
			float lift = top - feet;
			if (lift <= 0f || lift > m_StepOffset) return false;
			probe.center += new Vector3(0f, lift, 0f);
			foreach (Bounds b in boxes)
				if (Physics.Penetrates(probe, b)) return false;
			shift.y = lift;
			box = probe;
			moved += shift;
			return true;
		}
	}
}
