// Stand-in for Unity's engine (UnityEngine), not Unity: box colliders, rigidbodies, casts and the physics step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }
	public enum RigidbodyConstraints { None, FreezeRotation }
	public enum QueryTriggerInteraction { Ignore, Collide }

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size;
		/// <summary>
		/// These bounds ignore the transform's rotation and scale, unlike Unity's box collider,
		/// which turns and scales with its transform.
		/// </summary>
		internal Vector3 min => transform.position - size / 2;
		internal Vector3 max => transform.position + size / 2;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		public RigidbodyConstraints constraints;
		internal Vector3 force, torque, spin;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse)
			{
				velocity += force;
			}
			else
			{
				this.force += force;
			}
		}

		/// <summary>
		/// The mode is ignored and the torque is always accumulated, unlike Unity, where Impulse
		/// changes the spin at once.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) => this.torque += torque;
		/// <summary>
		/// The body jumps at once here, while Unity applies the move during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) => this.position = position;
	}

	public static class LayerMask
	{
		static Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };
		/// <summary>
		/// An unknown name gets a new layer here, starting at 8, instead of the -1 that Unity
		/// returns.
		/// </summary>
		public static int NameToLayer(string name) => layers.TryGetValue(name, out int layer) ? layer : layers[name] = layers.Count + 7;
		public static int GetMask(params string[] names) => names.Sum(n => 1 << NameToLayer(n));
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction triggers) => SphereCast(ray.origin, 0, ray.direction, out hit, maxDistance, layerMask, triggers);
		public static bool Raycast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction triggers) => SphereCast(ray.origin, 0, ray.direction, out _, maxDistance, layerMask, triggers);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction triggers) => SphereCast(origin, 0, direction, out hit, maxDistance, layerMask, triggers);

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
		{
			hit = new RaycastHit { distance = maxDistance };
			direction = direction.normalized;
			foreach (BoxCollider box in Boxes().Where(b => (layerMask & 1 << b.gameObject.layer) != 0 && !(b.isTrigger && triggers == QueryTriggerInteraction.Ignore)))
			{
				Vector3 min = box.min, max = box.max, normal = Vector3.zero;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					// Each face is pushed out by the radius, so the sphere is swept as a cube and
					// can hit box corners that Unity's rounded test misses.
					float near = (min[i] - radius - origin[i]) / direction[i], far = (max[i] + radius - origin[i]) / direction[i];
					if (float.IsNaN(near) || float.IsNaN(far))
					{
						near = far = float.NegativeInfinity;
					}
					if (near > far)
					{
						(near, far) = (far, near);
					}
					if (near > enter)
					{
						enter = near;
						normal = Vector3.zero;
						normal[i] = direction[i] > 0 ? -1 : 1;
					}
					exit = System.Math.Min(exit, far);
				}
				if (enter >= 0 && enter <= exit && enter <= hit.distance)
				{
					hit = new RaycastHit { distance = enter, normal = normal, point = origin + direction * enter - normal * radius, collider = box };
				}
			}
			return hit.collider != null;
		}

		static List<BoxCollider> Boxes() => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).ToList();

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			var now = new HashSet<(Collider, Collider)>();
			List<BoxCollider> boxes = Boxes();
			foreach (BoxCollider own in boxes)
			{
				Rigidbody body = own.GetComponent<Rigidbody>();
				if (body == null)
				{
					continue;
				}
				// No gravity is added and the mass is taken as 1, whereas Unity applies
				// Physics.gravity to rigidbodies by default.
				body.velocity = (body.velocity + body.force * dt) * Mathf.Clamp01(1 - body.drag * dt);
				body.position += body.velocity * dt;
				body.spin = body.constraints == RigidbodyConstraints.FreezeRotation ? Vector3.zero : body.spin + body.torque * dt;
				body.rotation = Quaternion.AngleAxis(body.spin.magnitude * dt * 180 / Mathf.PI, body.spin) * body.rotation;
				body.force = body.torque = Vector3.zero;
				foreach (BoxCollider box in boxes.Where(b => b.gameObject != own.gameObject))
				{
					int axis = 0;
					float depth = float.PositiveInfinity;
					for (int i = 0; i < 3; i++)
					{
						float overlap = System.Math.Min(own.max[i] - box.min[i], box.max[i] - own.min[i]);
						if (overlap < depth)
						{
							depth = overlap;
							axis = i;
						}
					}
					if (depth <= 0)
					{
						continue;
					}
					if (box.isTrigger)
					{
						now.Add((own, box));
						continue;
					}
					float side = own.transform.position[axis] < box.transform.position[axis] ? -1 : 1;
					Vector3 position = body.position, velocity = body.velocity;
					position[axis] += side * depth;
					if (velocity[axis] * side < 0)
					{
						velocity[axis] = 0;
					}
					body.position = position;
					body.velocity = velocity;
				}
			}
			foreach (var (a, b) in now.Except(touching))
			{
				Engine.Send(a.gameObject, "OnTriggerEnter", b);
				Engine.Send(b.gameObject, "OnTriggerEnter", a);
			}
			foreach (var (a, b) in touching.Except(now))
			{
				Engine.Send(a.gameObject, "OnTriggerExit", b);
				Engine.Send(b.gameObject, "OnTriggerExit", a);
			}
			touching = now;
		}
	}
}
