// Stand-in for the Unity engine's services: Debug (to the console), Application (settable
// paths, platform and language; scene loading), PlayerPrefs (kept in a file), Resources
// (TextAssets read from the Resources folder, prefabs from the host's hook), Screen,
// QualitySettings and Input (set by the host or a test), WWW (a real HTTP request), and the attributes the game uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Calls that Unity would send to the device, the editor or the browser here write to the
	/// console, record their input for the host or do nothing, so a test can read back what the
	/// game asked for.
	/// </summary>
	public static class Debug
	{
		public static bool isDebugBuild { get; set; }

		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }

		public static void LogException(Exception e)
		{
			Host.Report(e);
			Console.WriteLine("Exception: " + e);
		}

		/// <summary>
		/// Draws nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public enum SystemLanguage
	{
		English,
		French,
		German,
		Italian,
		Spanish,
		Unknown
	}

	public static class Application
	{
		static string persistentPath;

		/// <summary>
		/// platform and systemLanguage are settable here for the host or a test; in Unity they are
		/// read-only and come from the device.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		public static readonly List<string> openedURLs = new List<string>();

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(persistentPath ?? Path.Combine(Directory.GetCurrentDirectory(), "data")).FullName; }
			set { persistentPath = value; }
		}

		/// <summary>Loads the scene at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.RequestScene(name, null); }

		/// <summary>Loads the scene at the end of the frame; the operation is done once it has loaded.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Host.RequestScene(name, op);
			return op;
		}

		/// <summary>
		/// Records the URL instead of opening it in a browser as Unity does.
		/// </summary>
		public static void OpenURL(string url) { openedURLs.Add(url); }
		public static void Quit() { Host.Quit(); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] p = line.Split('\t');
							if (p.Length < 3)
								continue;
							values[p[1]] = p[0] == "i" ? int.Parse(p[2]) : p[0] == "f" ? (object)float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture) : p[2];
						}
				}
				return values;
			}
		}

		/// <summary>
		/// Writes the whole file on every change, while Unity keeps changes in memory until Save or
		/// quit.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t" + Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture)));
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (Directory.Exists(dir) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
				if (file != null)
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			Object o = Host.PrefabLoader != null ? Host.PrefabLoader(path, systemTypeInstance) : null;
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static float dpi { get; set; } = 160;
	}

	/// <summary>The device's quality level: an index into six levels, 0 the lowest; the top by default.</summary>
	public static class QualitySettings
	{
		static int level = 5;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Mouse0 = 323
	}

	/// <summary>Input as the host or a test feeds it; touches and typed text last one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>();
		static readonly bool[] buttons = new bool[3], wasButtons = new bool[3];
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] frameTouches = new Touch[0];

		public static Touch[] touches { get { return frameTouches; } set { frameTouches = value ?? new Touch[0]; } }
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; set; }
		public static string inputString { get; set; } = "";

		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !wasButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && wasButtons[button]; }
		public static void SetMouseButton(int button, bool down) { buttons[button] = down; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !wasHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && wasHeld.Contains(key); }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				held.Add(key);
			else
				held.Remove(key);
		}

		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void BeginFrame() { }

		internal static void EndFrame()
		{
			wasHeld.Clear();
			wasHeld.UnionWith(held);
			Array.Copy(buttons, wasButtons, buttons.Length);
			frameTouches = new Touch[0];
			inputString = "";
		}

		internal static void Clear()
		{
			held.Clear();
			wasHeld.Clear();
			axes.Clear();
			Array.Clear(buttons, 0, 3);
			Array.Clear(wasButtons, 0, 3);
			frameTouches = new Touch[0];
			inputString = "";
			mousePosition = Vector3.zero;
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default
	}

	/// <summary>The on-screen keyboard: the host types into text and sets done.</summary>
	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }
		public bool active { get; set; }
		public static TouchScreenKeyboard last { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			last = new TouchScreenKeyboard { text = text, active = true };
			return last;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; }
		/// <summary>
		/// Draws nothing; Unity draws gizmos in the Scene view.
		/// </summary>
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Material skybox { get; set; }
	}

	/// <summary>A real HTTP GET; the host may point a URL at another address with Redirect.</summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		public static Func<string, string> Redirect;
		readonly Task task;

		public string url { get; private set; }
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }

		public WWW(string url)
		{
			this.url = Redirect != null ? Redirect(url) : url;
			task = Fetch();
		}

		async Task Fetch()
		{
			try
			{
				HttpResponseMessage r = await client.GetAsync(url).ConfigureAwait(false);
				bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				text = System.Text.Encoding.UTF8.GetString(bytes);
				if (!r.IsSuccessStatusCode)
					error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class PropertyAttribute : Attribute
	{
	}

	/// <summary>
	/// Header, Range and Tooltip here drop their arguments; Unity keeps them in public fields
	/// (header, min and max, tooltip) for the Inspector.
	/// </summary>
	public sealed class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header) { }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public sealed class TooltipAttribute : PropertyAttribute
	{
		public TooltipAttribute(string tooltip) { }
	}
}
