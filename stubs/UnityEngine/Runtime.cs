// Stand-in for the Unity engine (not Unity): Application, Time, Input, Debug, scene loading, and
// Runner, which does the player loop's part (frames, taps, clicks, the screen as text) for the
// player/ example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isShowingSplashScreen => false;
		public static string version => Runner.gameAssembly?.GetName().Version?.ToString(3) ?? "";
		public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>Opens no browser: the URL is kept for the player to show.</summary>
		public static void OpenURL(string url) => Runner.openedUrls.Add(url);
	}

	public static class Time
	{
		public static float deltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
		public static int frameCount { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Input
	{
		internal static bool down, up;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
	}

	public class Logger
	{
		public bool logEnabled { get; set; } = true;
	}

	public static class Debug
	{
		public static Logger logger { get; } = new Logger();
		public static void Log(object message)
		{
			if (logger.logEnabled) Console.Error.WriteLine(message);
		}
	}

	namespace SceneManagement
	{
		public static class SceneManager
		{
			/// <summary>At the end of the frame: every object not kept by DontDestroyOnLoad goes, then a
			/// root object named after the scene holds the component class of that name.</summary>
			public static void LoadScene(string sceneName) => Runner.nextScene = sceneName;
		}
	}

	/// <summary>Not Unity's: drives the stand-in as Unity's player loop and event system would.</summary>
	public static class Runner
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<(MonoBehaviour, IEnumerator)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<string> openedUrls = new List<string>();
		/// <summary>Exceptions thrown by the game's messages, logged as Unity does.</summary>
		public static readonly List<Exception> errors = new List<Exception>();
		internal static string nextScene;
		internal static Assembly gameAssembly;

		public static string Scene { get; private set; }

		/// <summary>Loads the first scene, whose class is in the game assembly, as LoadScene does, and
		/// clears input, coroutines, Invokes, opened URLs and logged errors.</summary>
		public static void Start(string firstScene, Assembly game)
		{
			gameAssembly = game;
			Unload();
			coroutines.Clear();
			invokes.Clear();
			openedUrls.Clear();
			errors.Clear();
			Input.down = Input.up = false;
			Load(firstScene);
		}

		/// <summary>One frame: Start where due, Update, coroutines and Invokes, LateUpdate, then
		/// destruction and a scene load asked for in the frame.</summary>
		public static void Frame()
		{
			var behaviours = objects.Where(o => o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			bool Live(MonoBehaviour mb) => !mb.stopped && !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.gameObject.Dying;
			foreach (MonoBehaviour mb in behaviours)
			{
				if (Live(mb) && !mb.started)
				{
					mb.started = true;
					mb.Call("Start");
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (Live(mb) && mb.started) mb.Call("Update");
			}
			foreach (var (owner, routine) in coroutines.ToList())
			{
				if (!Live(owner) || !Step(routine)) coroutines.Remove((owner, routine));
			}
			Time.time += Time.deltaTime;
			foreach (var invoke in invokes.ToList())
			{
				if (invoke.at > Time.time) continue;
				invokes.Remove(invoke);
				if (Live(invoke.owner)) invoke.owner.Call(invoke.method);
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (Live(mb) && mb.started) mb.Call("LateUpdate");
			}
			foreach (AudioSource source in objects.SelectMany(o => o.components.OfType<AudioSource>())) source.Advance(Time.deltaTime);
			DestroyQueued();
			if (nextScene != null)
			{
				string scene = nextScene;
				Unload();
				Load(scene);
			}
			Time.frameCount++;
			Input.down = Input.up = false;
		}

		/// <summary>As in Unity, an exception in a message or coroutine is logged and the frame goes on.</summary>
		internal static void Log(Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine(e);
		}

		internal static bool Step(IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception e)
			{
				Log(e);
				return false;
			}
		}

		public static void Wait(float seconds)
		{
			for (int i = 0; i < (int)Math.Round(seconds / Time.deltaTime); i++) Frame();
		}

		/// <summary>Presses and releases the screen, a frame each; with a target, that object gets the
		/// pointer events and its Button's onClick, as Unity's event system sends them.</summary>
		public static void Tap(GameObject target = null, float holdSeconds = 0)
		{
			Press(target);
			Wait(holdSeconds);
			Release(target);
		}

		public static void Press(GameObject target = null)
		{
			Input.mousePosition = target == null ? new Vector3(360, 640, 0) : target.transform.position;
			Input.down = true;
			Send<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData()));
			Frame();
		}

		public static void Release(GameObject target = null)
		{
			Input.up = true;
			Send<IPointerUpHandler>(target, h => h.OnPointerUp(new PointerEventData()));
			Send<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData()));
			if (target != null && target.components.OfType<Button>().FirstOrDefault() is Button button) button.onClick.Invoke();
			Frame();
		}

		static void Send<T>(GameObject target, Action<T> send)
		{
			if (target == null) return;
			foreach (T handler in target.GetComponents<T>()) send(handler);
		}

		/// <summary>The active objects of that name, oldest first; nothing is made.</summary>
		public static List<GameObject> Find(string name) => objects.Where(o => o.name == name && o.activeInHierarchy).ToList();

		/// <summary>A tap on the n-th (from 1) active object of that name; false where there is none.</summary>
		public static bool Click(string name, int n = 1)
		{
			List<GameObject> found = Find(name);
			if (found.Count < n) return false;
			Tap(found[n - 1]);
			return true;
		}

		/// <summary>The screen as text: the scene, each active object holding a Text with text or an
		/// Image (indented by depth), the sounds playing, and the URLs opened since the last call.</summary>
		public static string Screen()
		{
			var sb = new StringBuilder("== " + Scene + "\n");
			foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList()) Print(sb, root, 0);
			foreach (AudioSource s in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<AudioSource>()))
			{
				if (s.isPlaying && !s.mute) sb.Append("sound: " + s.clip?.name + " " + s.volume.ToString("0.##") + "\n");
			}
			foreach (string url in openedUrls) sb.Append("url: " + url + "\n");
			openedUrls.Clear();
			return sb.ToString();
		}

		static void Print(StringBuilder sb, GameObject go, int depth)
		{
			if (!go.activeInHierarchy) return;
			string indent = new string(' ', depth * 2);
			foreach (Component c in go.components.Where(c => !c.destroyed))
			{
				if (c is Text t && !string.IsNullOrEmpty(t.text))
					sb.Append(indent + go.name + ": \"" + t.text.Replace("\n", "\\n") + "\"\n");
				else if (c is Image i)
					sb.Append(indent + go.name + " [" + (i.sprite == null ? "-" : i.sprite.name) + "]" + (i.color.a < 1 ? " a=" + (Math.Round(i.color.a, 2) + 0).ToString("0.##") : "") + "\n");
			}
			foreach (Transform child in go.transform.children.ToList()) Print(sb, child.gameObject, depth + 1);
		}

		internal static void DestroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o.destroyed) continue;
				if (o is GameObject go) DestroyObject(go);
				else if (o is Component c)
				{
					c.gameObject.components.Remove(c);
					DestroyComponent(c);
				}
			}
		}

		static void DestroyObject(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList()) DestroyObject(child.gameObject);
			foreach (Component c in go.components.ToList()) DestroyComponent(c);
			go.destroyed = true;
			go.transform.parent?.children.Remove(go.transform);
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			c.destroyed = true;
			if (c is MonoBehaviour mb && mb.awoken) mb.Call("OnDestroy");
		}

		static void Unload()
		{
			nextScene = null;
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) destroyQueue.Add(go);
			DestroyQueued();
		}

		static void Load(string scene)
		{
			Type type = FindType(scene);
			Scene = scene;
			new GameObject(scene).AddComponent(type);
		}

		internal static Type FindType(string name) => gameAssembly.GetType(name);
	}
}
