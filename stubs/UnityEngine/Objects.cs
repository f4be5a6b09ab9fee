// Stand-in for Unity's engine (UnityEngine), not Unity: objects, components and the frame loop that calls the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			var copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, copies);
			copy.transform.parent = parent;
			// The root copy is always made active here, whereas Unity's Instantiate keeps the
			// original's active state.
			copy.SetActive(true);
			foreach (var pair in copies.Where(p => !(p.Key is GameObject || p.Key is Transform)))
			{
				for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
				{
					// Every instance field not marked NonSerialized is copied, private ones
					// included, whereas Unity copies only public or SerializeField fields.
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsDefined(typeof(NonSerializedAttribute))))
					{
						object value = field.GetValue(pair.Key);
						field.SetValue(pair.Value, value is UnityEvent e ? e.Copy(copies) : value is Object o && copies.ContainsKey(o) ? copies[o] : value);
					}
				}
			}
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
		{
			var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			copy.SetActive(original.activeSelf);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component c in original.components.Skip(1))
			{
				copies[c] = copy.AddComponent(c.GetType());
			}
			foreach (Transform child in original.transform)
			{
				Copy(child.gameObject, copies).transform.parent = copy.transform;
			}
			return copy;
		}

		/// <summary>
		/// Destroying a component throws InvalidCastException here, whereas Unity removes just that
		/// component.
		/// </summary>
		public static void Destroy(Object obj) => Engine.destroying.Add((GameObject)obj);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// SetActive only flips the flag and calls no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public void SetActive(bool value) => active = value;
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b)
			{
				Engine.pending.Add(b);
			}
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => activeInHierarchy ? components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray() : new T[0];
		public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? (transform.parent == null ? null : transform.parent.gameObject.GetComponentInParent<T>());
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public bool CompareTag(string tag) => gameObject.tag == tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized]
		internal int state;
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
		public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.behaviour == this);
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
		}
		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : parent.rotation.inverse * value;
		}
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 TransformVector(Vector3 v) => rotation * v;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		internal static List<GameObject> destroying = new List<GameObject>();
		internal static List<(MonoBehaviour behaviour, IEnumerator routine, float time, int frame)> routines = new List<(MonoBehaviour, IEnumerator, float, int)>();

		public static void Frame()
		{
			foreach (int state in new[] { 0, 1 })
			{
				// Awake and Start wait for the next Frame and need the behaviour enabled. Unity
				// calls Awake as soon as the component is added to an active object, even a
				// disabled one.
				foreach (MonoBehaviour b in pending.Where(b => b.state == state && b.isActiveAndEnabled).ToList())
				{
					b.state++;
					Send(b, state == 0 ? "Awake" : "Start");
				}
			}
			// Exactly one FixedUpdate runs per frame, whereas Unity runs as many as the fixed
			// timestep needs.
			Broadcast("FixedUpdate");
			Physics.Step();
			Broadcast("Update");
			foreach (var r in routines.Where(r => r.frame < Time.frameCount && r.time <= Time.time && r.behaviour.gameObject.activeInHierarchy).ToList())
			{
				routines.Remove(r);
				Resume(r.behaviour, r.routine);
			}
			destroying.ForEach(Remove);
			destroying.Clear();
			pending.RemoveAll(b => b.state == 2 || b.destroyed);
			routines.RemoveAll(r => r.behaviour.destroyed);
			Input.Next();
			Time.time += Time.deltaTime;
			Time.frameCount++;
		}

		internal static void Resume(MonoBehaviour behaviour, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				routines.Add((behaviour, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0), Time.frameCount));
			}
		}

		static void Broadcast(string message)
		{
			foreach (GameObject g in objects.ToList())
			{
				Send(g, message);
			}
		}

		internal static void Send(GameObject g, string message, params object[] args)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.state == 2 && b.isActiveAndEnabled).ToList())
			{
				Send(b, message, args);
			}
		}

		static void Send(MonoBehaviour b, string message, params object[] args) => b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

		internal static void Remove(GameObject g)
		{
			if (g.destroyed)
			{
				return;
			}
			foreach (Transform child in g.transform)
			{
				Remove(child.gameObject);
			}
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.state > 0))
			{
				Send(b, "OnDestroy");
			}
			g.SetActive(false);
			g.transform.parent = null;
			objects.Remove(g);
			g.destroyed = true;
			g.components.ForEach(c => c.destroyed = true);
		}
	}
}
