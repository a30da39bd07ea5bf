// Stand-in for Unity's 2D physics: Rigidbody2D integrates its forces in the fixed step, an enabled
// joint holds its body at its anchor on the connected body, colliders with no body above them block bodies,
// Raycast hits collider boxes along the ray. Contacts come from the host, honouring IgnoreCollision.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, drag, mass = 1, gravityScale = 1;
		public bool isKinematic;
		internal Vector2 force;

		public Vector2 position
		{
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}

		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse) velocity += f / mass;
			else force += f;
		}

		/// <summary>
		/// The point is ignored, so no torque results; Unity also turns the body when the force
		/// acts away from its centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector2 f, Vector2 at, ForceMode2D mode = ForceMode2D.Force) => AddForce(f, mode);
		public void MovePosition(Vector2 p) => position = p;
	}

	public abstract class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public Vector2 anchor, connectedAnchor;
	}

	public class HingeJoint2D : Joint2D { }
	public class RelativeJoint2D : Joint2D { }
	public class FixedJoint2D : Joint2D { }

	public struct ContactPoint2D
	{
		public Vector2 point, normal;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public Transform transform;
		public GameObject gameObject;
		public ContactPoint2D[] contacts;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public Transform transform => collider ? collider.transform : null;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
		{
			if (!a || !b) throw new System.ArgumentNullException(!a ? "collider1" : "collider2");
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}

		internal static bool Ignored(Collider2D a, Collider2D b) => ignored.Contains((a, b));

		static (Vector2 min, Vector2 max) Box(Collider2D c)
		{
			Vector3 s = c.transform.lossyScale, p = c.transform.position;
			Vector2 size = ((BoxCollider2D)c).size;
			var half = new Vector2(size.x * s.x / 2, size.y * s.y / 2);
			return ((Vector2)p - half, (Vector2)p + half);
		}

		static IEnumerable<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			var hit = new RaycastHit2D { distance = float.MaxValue };
			if (direction.sqrMagnitude == 0) return new RaycastHit2D();
			foreach (Collider2D c in Colliders())
			{
				var (min, max) = Box(c);
				float enter = 0, exit = distance;
				for (int axis = 0; axis < 2; axis++)
				{
					float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
					float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
					if (d == 0) { if (o < lo || o > hi) exit = -1; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					enter = Mathf.Max(enter, Mathf.Min(t1, t2));
					exit = Mathf.Min(exit, Mathf.Max(t1, t2));
				}
				// A ray starting inside a collider does not hit it.
				if (enter > 0 && enter <= exit && enter < hit.distance)
					hit = new RaycastHit2D { collider = c, point = origin + direction * enter, distance = enter };
			}
			return hit.collider ? hit : new RaycastHit2D();
		}

		internal static void Step(float dt)
		{
			Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
			Collider2D[] walls = Colliders().Where(c => c.GetComponentInParent<Rigidbody2D>() == null).ToArray();
			foreach (Rigidbody2D b in bodies)
			{
				if (!b.isKinematic)
				{
					b.velocity += (gravity * b.gravityScale + b.force / b.mass) * dt;
					b.velocity *= Mathf.Clamp01(1 - b.drag * dt);
					Vector2 p = b.position + b.velocity * dt;
					// Bodies are stopped only by colliders with no Rigidbody2D above them and pass
					// through one another, whereas Unity also makes dynamic bodies collide.
					foreach (Collider2D w in walls)
					{
						var (min, max) = Box(w);
						if (p.x <= min.x || p.x >= max.x || p.y <= min.y || p.y >= max.y) continue;
						float dx = Mathf.Min(p.x - min.x, max.x - p.x), dy = Mathf.Min(p.y - min.y, max.y - p.y);
						if (dy < dx) { p.y = p.y - min.y < max.y - p.y ? min.y : max.y; b.velocity.y = 0; }
						else { p.x = p.x - min.x < max.x - p.x ? min.x : max.x; b.velocity.x = 0; }
					}
					b.position = p;
				}
				b.force = Vector2.zero;
			}
			// Unity solves a joint as a constraint on both bodies, letting a hinge turn; this stub
			// just places the joint's body at the anchor and copies the connected body's velocity.
			foreach (Joint2D j in Object.FindObjectsOfType<Joint2D>())
			{
				Rigidbody2D b = j.GetComponent<Rigidbody2D>();
				if (!j.enabled || !j.connectedBody || b == null) continue;
				b.position = (Vector2)j.connectedBody.transform.TransformPoint(j.connectedAnchor) - (Vector2)Vector3.Scale(b.transform.lossyScale, j.anchor);
				b.velocity = j.connectedBody.velocity;
			}
		}
	}

}
