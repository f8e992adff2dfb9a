// Stand-in for Unity's engine services: Application, Resources, PlayerPrefs (a JSON file), Debug, Screen, QualitySettings, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;

		static bool Check(string name)
		{
			if (Host.HasScene(name)) return true;
			Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return false;
		}
		public static void LoadLevel(string name) { if (Check(name)) Host.QueueLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			if (!Check(levelName)) return null;
			var op = new AsyncOperation();
			Host.QueueLoad(levelName, op);
			return op;
		}
		public static bool CanStreamedLevelBeLoaded(string levelName) { return Host.HasScene(levelName); }
		public static void Quit() { Host.QuitRequested = true; }
		/// <summary>
		/// Only prints the address to the console. Unity opens it with the system's default
		/// handler.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// Reports only 0 or 1. Unity's progress also takes values in between while the level
		/// loads.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Host.LoadResource(path); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string FilePath
		{
			get { string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH"); return string.IsNullOrEmpty(p) ? "playerprefs.json" : p; }
		}
		static Dictionary<string, object> Data { get { if (data == null) Read(); return data; } }

		internal static void Forget() { data = null; }

		static void Read()
		{
			data = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			try {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
					foreach (JsonProperty section in doc.RootElement.EnumerateObject())
						foreach (JsonProperty e in section.Value.EnumerateObject())
							data[e.Name] = section.Name == "int" ? e.Value.GetInt32() : section.Name == "float" ? e.Value.GetSingle() : (object)e.Value.GetString();
			} catch (Exception e) {
				Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message);
			}
		}

		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			using (FileStream s = File.Create(FilePath))
			using (var w = new Utf8JsonWriter(s, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
				w.WriteStartObject();
				foreach (var section in new[] { ("int", typeof(int)), ("float", typeof(float)), ("string", typeof(string)) }) {
					w.WriteStartObject(section.Item1);
					foreach (var kv in Data.Where(kv => kv.Value.GetType() == section.Item2).OrderBy(kv => kv.Key, StringComparer.Ordinal)) {
						if (kv.Value is int i) w.WriteNumber(kv.Key, i);
						else if (kv.Value is float f) w.WriteNumber(kv.Key, float.IsFinite(f) ? f : 0f);
						else w.WriteString(kv.Key, (string)kv.Value);
					}
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
		}

		static T Get<T>(string key, T defaultValue) { return Data.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		/// <summary>
		/// Every Set, DeleteKey and DeleteAll rewrites the whole file at once. Unity keeps changes
		/// in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Data[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Remove(key); Save(); }
		public static void DeleteAll() { Data.Clear(); Save(); }
	}

	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Console.WriteLine("Log: " + Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
		public static void LogException(Exception e)
		{
			string at = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
			Console.WriteLine("Error: " + e.GetType().Name + ": " + e.Message.Replace('\n', ' ') + (at == null ? "" : " (" + at + ")"));
		}
		/// <summary>
		/// Draws nothing. Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class Screen
	{
		static readonly int[,] sizes = { { 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }
		/// <summary>
		/// Always 1920 by 1080 at 60 Hz here. Unity reports the display's actual mode.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
		public static Resolution[] resolutions
		{
			get { return Enumerable.Range(0, sizes.GetLength(0)).Select(i => new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = 60 }).ToArray(); }
		}
		/// <summary>
		/// The new size shows at once in width and height. Unity applies a resolution change only
		/// when the current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void Reset() { width = 1280; height = 720; fullScreen = false; }
		static Screen() { Reset(); }
	}

	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }

	public static class QualitySettings
	{
		static int level = 5;
		public static string[] names { get { return Enum.GetNames(typeof(QualityLevel)); } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Math.Max(0, Math.Min(5, index)); }
		public static QualityLevel currentLevel { get { return (QualityLevel)level; } set { SetQualityLevel((int)value); } }
		internal static void Reset() { level = 5; }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		byte[] body;
		string failure;

		public WWW(string url)
		{
			task = Task.Run(async () => {
				try {
					using (HttpResponseMessage r = await client.GetAsync(url)) {
						body = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				} catch (Exception e) {
					failure = e.InnerException?.Message ?? e.Message;
				}
			});
		}
		// Done at the first look (it waits for the answer there), so a run does not hang on network timing.
		public bool isDone { get { task.Wait(); return true; } }
		public string error { get { task.Wait(); return failure; } }
		public string text { get { task.Wait(); return body == null ? "" : Encoding.UTF8.GetString(body); } }
	}
}
