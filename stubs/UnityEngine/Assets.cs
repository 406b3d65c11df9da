// Stand-in for the Unity engine (not Unity): Resources read from the build output's Resources/ folder,
// the asset types the game loads, audio state (nothing is heard), JsonUtility on System.Text.Json,
// WWW as a real HTTP GET, and AssetBundle read as a list of asset names, one a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
		Color[] pixels;
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) => new Color[blockWidth * blockHeight];
		public void SetPixels(Color[] colors) => pixels = colors;
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>In world units: pixels / 100.</summary>
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture.name };
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component
	{
		Material instance;
		public Material material => instance ??= new Material();
	}

	public class AudioSource : Behaviour
	{
		float playedTime;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; playedTime = 0; }
		public void PlayDelayed(float delay) { Play(); playedTime = -delay; }
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		/// <summary>A clip that does not loop stops after its length.</summary>
		internal void Advance(float seconds)
		{
			playedTime += seconds;
			if (isPlaying && !loop && clip != null && playedTime >= clip.length) isPlaying = false;
		}
	}

	public static class Resources
	{
		static string FileOf(string path, string ext)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
			return File.Exists(file) ? file : null;
		}

		public static Object Load(string path) => Load<Object>(path);

		/// <summary>A .txt gives a TextAsset, a .png a Texture2D or Sprite, a .wav an AudioClip; a
		/// component class gives a prefab: an inactive template holding it (where the class is
		/// abstract, the derived class named like the path's last part). Missing gives null.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string last = Path.GetFileName(path);
			if (typeof(Component).IsAssignableFrom(typeof(T)))
			{
				Type type = typeof(T).IsAbstract ? Runner.FindType(last) : typeof(T);
				if (type == null || !typeof(T).IsAssignableFrom(type)) return null;
				var template = new GameObject(last, false, true);
				return (T)(Object)template.AddComponent(type);
			}
			string file;
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && (file = FileOf(path, ".txt")) != null)
				return (T)(Object)new TextAsset { name = last, text = File.ReadAllText(file) };
			if (typeof(T).IsAssignableFrom(typeof(AudioClip)) && (file = FileOf(path, ".wav")) != null)
				return (T)(Object)LoadWav(file, last);
			if ((file = FileOf(path, ".png")) == null) return null;
			Texture2D texture = LoadPng(file, last);
			if (typeof(T).IsAssignableFrom(typeof(Texture2D))) return (T)(Object)texture;
			if (typeof(T) == typeof(Sprite)) return (T)(Object)Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
			return null;
		}

		/// <summary>Sprites: the PNG cut into square cells as high as the image, left to right,
		/// named file_0, file_1...</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string file = FileOf(path, ".png");
			if (file == null || typeof(T) != typeof(Sprite)) return new T[0];
			string last = Path.GetFileName(path);
			Texture2D texture = LoadPng(file, last);
			int size = texture.height;
			return Enumerable.Range(0, texture.width / size).Select(i =>
			{
				Sprite sprite = Sprite.Create(texture, new Rect(i * size, 0, size, size), Vector2.zero);
				sprite.name = last + "_" + i;
				return (T)(Object)sprite;
			}).ToArray();
		}

		static Texture2D LoadPng(string file, string name)
		{
			byte[] b = File.ReadAllBytes(file);
			int BigEndian(int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
			return new Texture2D(BigEndian(16), BigEndian(20)) { name = name };
		}

		static AudioClip LoadWav(string file, string name)
		{
			byte[] b = File.ReadAllBytes(file);
			int byteRate = BitConverter.ToInt32(b, 28);
			return new AudioClip { name = name, length = byteRate > 0 ? (b.Length - 44f) / byteRate : 0 };
		}

		public static void UnloadAsset(Object asset) { }
		public static void UnloadUnusedAssets() { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	/// <summary>Unity's rules: public fields and [SerializeField] ones, not [NonSerialized];
	/// FromJson builds the object without its constructor.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static IEnumerable<FieldInfo> Fields(Type type) => type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))));

		public static string ToJson(object obj, bool prettyPrint = false)
		{
			(obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			var json = new JsonObject();
			foreach (FieldInfo f in Fields(obj.GetType())) json[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj), f.FieldType, options);
			return json.ToJsonString(new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
		}

		public static T FromJson<T>(string json)
		{
			object obj = RuntimeHelpers.GetUninitializedObject(typeof(T));
			JsonObject node = JsonNode.Parse(json).AsObject();
			foreach (FieldInfo f in Fields(typeof(T)))
			{
				if (node.TryGetPropertyValue(f.Name, out JsonNode value)) f.SetValue(obj, value?.Deserialize(f.FieldType, options));
			}
			(obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
			return (T)obj;
		}
	}

	/// <summary>A real HTTP GET (HttpClient, so the system's proxy setting applies).</summary>
	public class WWW : IDisposable
	{
		readonly Task task;
		public string url { get; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public bool isDone => task.IsCompleted;
		public float progress => isDone ? 1f : 0f;

		public WWW(string url)
		{
			this.url = url;
			task = Fetch();
		}

		async Task Fetch()
		{
			try
			{
				using var client = new HttpClient();
				using HttpResponseMessage response = await client.GetAsync(url);
				bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public void Dispose() { }
	}

	/// <summary>No served package reads Unity bundles: a bundle file here is its asset names, one a line.</summary>
	public class AssetBundle : Object
	{
		string[] names;
		public static AssetBundle LoadFromFile(string path) => new AssetBundle { names = File.ReadAllLines(path).Where(l => l.Length > 0).ToArray() };
		public string[] GetAllAssetNames() => names;
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
