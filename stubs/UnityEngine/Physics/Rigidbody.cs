// Stand-in for Unity's engine (UnityEngine): Rigidbody, a body moved by its velocity (and gravity) each fixed step.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		Vector3 m_Velocity, m_Force;
		float m_Mass = 1f;
		bool m_UseGravity = true, m_IsKinematic;
		RigidbodyConstraints m_Constraints;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }

		// A force (mass times acceleration) acting through the next fixed step.
		public void AddForce(Vector3 force) { m_Force += force; }

		// Bodies here never fall asleep, so there is nothing to wake.
		public void WakeUp() { }

		// Resting on a solid, the default material's friction (0.6) slows the body along the ground.
		void Friction(float dt)
		{
			Vector3 flat = new Vector3(m_Velocity.x, 0f, m_Velocity.z);
			float slow = 0.6f * Physics.gravity.magnitude * dt;
			flat = flat.magnitude <= slow ? Vector3.zero : flat - flat.normalized * slow;
			m_Velocity = new Vector3(flat.x, m_Velocity.y, flat.z);
		}

		// One fixed step: forces and gravity change the velocity, then the body moves
		// axis by axis and stops on solid colliders, losing its speed along that axis (first down, where friction holds it).
		internal void Step(float dt, List<Physics.Entry> own, List<Physics.Entry> live)
		{
			if (m_Mass > 0f) m_Velocity += m_Force / m_Mass * dt;
			m_Force = Vector3.zero;
			if (m_UseGravity) m_Velocity += Physics.gravity * dt;
			for (int i = 0; i < 3; i++)
				if (((int)m_Constraints & (2 << i)) != 0) m_Velocity[i] = 0f;
			Vector3 moved = Vector3.zero;

			List<Bounds> boxes;
			bool solid;
			Bounds box = Physics.BodyBounds(this, own, live, Collider.Abs(m_Velocity * dt) + Vector3.one * 0.01f, out boxes, out solid);
			for (int axis = 1, n = 0; n < 3; n++, axis = (axis + 1) % 3)
			{
				float want = m_Velocity[axis] * dt;
				if (want == 0f) continue;
				int hit = -1;
				float d = solid ? Physics.SweepAxis(box, axis, want, boxes, out hit) : want;
				Vector3 step = Vector3.zero;
				step[axis] = d;
				box.center += step;
				moved += step;
				if (hit >= 0) m_Velocity[axis] = 0f;
				if (axis == 1 && want < 0f && hit >= 0) Friction(dt);
			}
			if (moved.sqrMagnitude > 0f) transform.position += moved;
		}
	}
}
