// Stand-in for Unity's engine (UnityEngine), not Unity: input, time, logging, cameras, audio, UI, events and scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Both steps are fixed at 0.02 s here, while Unity's deltaTime changes from frame to
		/// frame.
		/// </summary>
		public static float deltaTime = 0.02f, fixedDeltaTime = 0.02f, time;
		public static int frameCount;
	}

	public static class Input
	{
		static Dictionary<string, float> now = new Dictionary<string, float>(), before = new Dictionary<string, float>();
		public static void Set(string name, float value) => now[name] = value;
		/// <summary>
		/// An axis that was never set reads 0 here with no smoothing, unlike Unity, which throws
		/// for a name missing from its input settings.
		/// </summary>
		public static float GetAxis(string name) => now.GetValueOrDefault(name);
		public static bool GetButton(string name) => GetAxis(name) != 0;
		public static bool GetButtonDown(string name) => GetButton(name) && before.GetValueOrDefault(name) == 0;
		public static bool GetButtonUp(string name) => !GetButton(name) && before.GetValueOrDefault(name) != 0;
		internal static void Next() => before = new Dictionary<string, float>(now);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// Gizmo calls draw nothing here.
		/// </summary>
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public static class Application
	{
		public static bool isPlaying => true;
		public static bool quitRequested;
		public static void Quit() => quitRequested = true;
	}

	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public class MultilineAttribute : Attribute { }
	public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
	public class HideInInspector : Attribute { }

	public class Animator : Behaviour
	{
		Dictionary<string, float> values = new Dictionary<string, float>();
		public void SetFloat(string name, float value) => values[name] = value;
		public float GetFloat(string name) => values.GetValueOrDefault(name);
		public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
		public bool GetBool(string name) => GetFloat(name) != 0;
	}

	public class Texture : Object { }

	public class RenderTexture : Texture
	{
		public int width, height, depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
	}

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;

		/// <summary>
		/// No sound plays, and isPlaying stays true until Stop, unlike Unity, where it turns false
		/// when the clip ends.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
			PlayOneShot(clip);
		}

		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) => Debug.Log(gameObject.name + " plays " + clip.name);
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Selectable : Behaviour
	{
		public static Selectable selected;
		public void Select() => selected = this;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class RawImage : Behaviour
	{
		public Texture texture;
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		List<(Delegate call, object[] args)> listeners = new List<(Delegate, object[])>();
		public void AddListener(Action call) => listeners.Add((call, null));
		public void AddListener(Action<string> call, string argument) => listeners.Add((call, new object[] { argument }));
		public void Invoke() => listeners.ToList().ForEach(l => l.call.DynamicInvoke(l.args));

		internal UnityEvent Copy(Dictionary<Object, Object> copies) => new UnityEvent
		{
			listeners = listeners.Select(l => (l.call.Target is Object o && copies.ContainsKey(o) ? Delegate.CreateDelegate(l.call.GetType(), copies[o], l.call.Method) : l.call, l.args)).ToList()
		};
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static List<Action> scenes = new List<Action>();

		/// <summary>
		/// Objects are removed and the new scene is built at once, while Unity completes the load
		/// in the next frame.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.objects.ToList().ForEach(Engine.Remove);
			scenes[sceneBuildIndex]();
		}
	}
}
