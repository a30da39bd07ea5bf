// Stand-in for Unity's rendering, audio, WWW and JsonUtility: components keep their values (sprite,
// colour, clip, mute, playing) for the host to show; nothing is drawn or heard. WWW reads file://
// and http:// URLs; JsonUtility reads and writes public and [SerializeField] fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public Color startColor, endColor;
		public float startWidth, endWidth;
		public Vector3[] positions = new Vector3[0];
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) => positions = new Vector3[count];
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public class Texture2D : Object
	{
		public int width, height;
	}

	public class Sprite : Object
	{
		/// <summary>
		/// Rect, pivot and pixelsPerUnit are ignored in this stub, unlike Unity, which uses them to
		/// cut and size the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { name = texture.name };
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float scale = Screen.height / 2f / orthographicSize;
			Vector3 d = p - transform.position;
			return new Vector3(Screen.width / 2f + d.x * scale, Screen.height / 2f + d.y * scale, d.z);
		}
	}

	public class Canvas : Behaviour { }

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute, loop;
		public float pitch = 1;
		bool playing;
		float since;
		internal List<(AudioClip clip, float since)> shots = new List<(AudioClip, float)>();

		public void Play() { playing = true; since = Time.unscaledTime; }
		public void PlayOneShot(AudioClip c) => shots.Add((c, Time.unscaledTime));
		public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - since < clip.length);
		internal IEnumerable<AudioClip> Sounding() => shots.Where(s => Time.unscaledTime - s.since < s.clip.length).Select(s => s.clip).Prepend(isPlaying ? clip : null).Where(c => c != null);
	}

	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly string url;
		readonly byte[] bytes = new byte[0];
		public string text = "", error;
		public bool isDone = true;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				// The download finishes inside the constructor, so isDone is always true, unlike
				// Unity's WWW, which loads asynchronously.
				bytes = url.StartsWith("http") ? http.GetByteArrayAsync(url).GetAwaiter().GetResult() : File.ReadAllBytes(new Uri(url).LocalPath);
				text = Encoding.UTF8.GetString(bytes);
			}
			catch (Exception e) { error = e.Message; }
		}

		/// <summary>The size is read from the PNG header; what is no PNG gives no texture.</summary>
		public Texture2D texture => bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G'
			? new Texture2D { name = Path.GetFileName(url), width = Int(16), height = Int(20) } : null;
		int Int(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public static class JsonUtility
	{
		static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized);

		public static string ToJson(object obj) => Write(obj).ToJsonString();
		public static T FromJson<T>(string json) => (T)Read(JsonNode.Parse(json), typeof(T), null);
		public static void FromJsonOverwrite(string json, object objectToOverwrite) => Read(JsonNode.Parse(json), objectToOverwrite.GetType(), objectToOverwrite);

		static JsonNode Write(object v)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (t.IsEnum) return JsonValue.Create(Convert.ToInt32(v));
			if (t.IsPrimitive || v is string) return JsonSerializer.SerializeToNode(v, t);
			if (v is Array a) return new JsonArray(a.Cast<object>().Select(Write).ToArray());
			var o = new JsonObject();
			foreach (FieldInfo f in Fields(t)) o[f.Name] = Write(f.GetValue(v));
			return o;
		}

		static object Read(JsonNode n, Type t, object into)
		{
			if (n == null) return null;
			if (t.IsEnum) return Enum.ToObject(t, n.GetValue<int>());
			if (t.IsPrimitive || t == typeof(string)) return n.Deserialize(t);
			if (t.IsArray)
			{
				JsonArray items = n.AsArray();
				var a = Array.CreateInstance(t.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(Read(items[i], t.GetElementType(), null), i);
				return a;
			}
			object o = into ?? Activator.CreateInstance(t, true);
			foreach (FieldInfo f in Fields(t))
				if (n.AsObject().TryGetPropertyValue(f.Name, out JsonNode v)) f.SetValue(o, Read(v, f.FieldType, null));
			return o;
		}
	}
}
