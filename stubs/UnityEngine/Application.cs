// Stands in for the engine's player services: Application (level loads), Time, Input, Screen,
// PlayerPrefs (a JSON file in the data folder), Debug, SystemInfo, Resources, WWW, the
// attributes and enums the game names, and the Android Java bridge (each call is printed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is only 0 or 1 here, unlike Unity, which reports fractional progress while a
		/// load runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public static class Application
	{
		static List<KeyValuePair<int, AsyncOperation>> sLoads = new List<KeyValuePair<int, AsyncOperation>>();
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; }
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; }
		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(Engine.DataFolder, "cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(int index) { sLoads.Add(new KeyValuePair<int, AsyncOperation>(index, null)); }
		public static void LoadLevel(string name)
		{
			int index = Layout.SceneNames().IndexOf(name);
			if (index < 0)
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else
				LoadLevel(index);
		}
		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			sLoads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
			return op;
		}
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
		}

		internal static void Reset()
		{
			sLoads.Clear();
			loadedLevel = 0;
			loadedLevelName = null;
			targetFrameRate = -1;
		}

		// Additive loads finish within the frame, before its end-of-frame coroutines; other loads
		// after them, at the frame's end.
		internal static void EndFrame(bool additiveOnly)
		{
			for (int i = 0; i < sLoads.Count; )
			{
				KeyValuePair<int, AsyncOperation> load = sLoads[i];
				if (additiveOnly && load.Value == null)
				{
					i++;
					continue;
				}
				sLoads.RemoveAt(i);
				LoadNow(load.Key, load.Value);
			}
		}

		// Loads a scene layout; without an AsyncOperation every object not kept by
		// DontDestroyOnLoad goes first and the scene becomes the loaded level.
		internal static void LoadNow(int index, AsyncOperation additive)
		{
			List<string> names = Layout.SceneNames();
			if (index < 0 || index >= names.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (additive == null)
			{
				foreach (GameObject go in Engine.sObjects.ToArray())
					if (go.mTransform.mParent == null && !go.mKeep)
						Engine.Kill(go);
				Engine.sObjects.RemoveAll(go => go.mDestroyed);
				loadedLevel = index;
				loadedLevelName = names[index];
			}
			Layout.LoadScene(names[index]);
			if (additive != null)
				additive.isDone = true;
		}
	}

	public static class Time
	{
		internal static double sTime;
		public static float deltaTime { get; private set; }
		public static float time { get { return (float)sTime; } }
		public static float timeScale { get; set; }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			sTime = 0;
			deltaTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}

		internal static void BeginFrame()
		{
			frameCount++;
			deltaTime = Engine.FrameTime * timeScale;
			sTime += deltaTime;
		}
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	// The host sets the mouse between frames; a press or release shows in the next frame only.
	public static class Input
	{
		static bool sHeld, sWasHeld, sDown, sUp, sEscape;
		static Vector3 sNextPosition;
		internal static bool sEscapeNext;

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// No touches ever come in this stub, unlike Unity on a touch device, where the count
		/// follows the fingers down.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static bool GetMouseButton(int button) { return button == 0 && sHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && sDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && sUp; }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Escape && sEscape; }

		internal static void SetMouse(Vector3 position, bool held)
		{
			sNextPosition = position;
			sHeld = held;
		}

		internal static void Reset()
		{
			sHeld = sWasHeld = sDown = sUp = sEscape = sEscapeNext = false;
			sNextPosition = mousePosition = Vector3.zero;
		}

		internal static void BeginFrame()
		{
			mousePosition = sNextPosition;
			sDown = sHeld && !sWasHeld;
			sUp = !sHeld && sWasHeld;
			sWasHeld = sHeld;
			sEscape = sEscapeNext;
			sEscapeNext = false;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 640 by 960 here, unlike Unity, which reports the real
		/// display.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	// Each key holds [type, text]; the file is written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> sPrefs = new Dictionary<string, string[]>();

		static string FilePath { get { return Path.Combine(Engine.DataFolder, "playerprefs.json"); } }

		internal static void Load()
		{
			sPrefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
		}

		static string Get(string key, string type)
		{
			string[] v;
			return sPrefs.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
		}

		static void Set(string key, string type, string value)
		{
			sPrefs[key] = new string[] { type, value };
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v != null ? int.Parse(v) : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "int", value.ToString()); }
		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
		public static bool HasKey(string key) { return sPrefs.ContainsKey(key); }
		public static void DeleteKey(string key) { sPrefs.Remove(key); }
		public static void DeleteAll() { sPrefs.Clear(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(sPrefs)); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Write("Warning: " + message); }
		public static void LogError(object message) { Engine.Write("Error: " + message); }
	}

	public static class SystemInfo
	{
		// One id per data folder, made on first use and kept there.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Engine.DataFolder, "device_id.txt");
				if (!File.Exists(path))
					File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path).Trim();
			}
		}
	}

	public static class Resources
	{
		public static Object Load(string path) { return Layout.LoadPrefab("Resources/" + path); }
		/// <summary>
		/// The operation comes back already done and nothing is unloaded, unlike Unity, which frees
		/// unused assets asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	// file:// addresses are read; anything else answers an error, as there is no network here.
	public class WWW
	{
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		/// <summary>
		/// The request finishes inside the constructor here, so isDone is true at once, unlike
		/// Unity's WWW, which downloads over frames.
		/// </summary>
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return new Texture2D(2, 2) { name = url }; } }

		public WWW(string url)
		{
			this.url = url;
			try
			{
				if (!url.StartsWith("file://"))
					throw new IOException("no network: " + url);
				bytes = File.ReadAllBytes(new Uri(url).LocalPath);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

#pragma warning disable CS8981
	public struct jvalue
	{
		public object l;
	}
#pragma warning restore CS8981

	public static class AndroidJNI
	{
		// Only java.util.HashMap's put has an effect: the entry shows when the map is printed.
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			AndroidJavaObject o = AndroidJavaObject.Raw(obj);
			if (o != null && AndroidJNIHelper.MethodName(methodID) == "put")
				o.Put(args[0].l, args[1].l);
			return IntPtr.Zero;
		}
	}

	public static class AndroidJNIHelper
	{
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			jvalue[] values = new jvalue[args.Length];
			for (int i = 0; i < args.Length; i++)
				values[i].l = args[i];
			return values;
		}
		static List<string> sMethods = new List<string>();
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
		{
			if (!sMethods.Contains(methodName))
				sMethods.Add(methodName);
			return (IntPtr)(sMethods.IndexOf(methodName) + 1);
		}
		internal static string MethodName(IntPtr methodID)
		{
			int i = (int)methodID - 1;
			return i >= 0 && i < sMethods.Count ? sMethods[i] : null;
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		static Dictionary<int, AndroidJavaObject> sLive = new Dictionary<int, AndroidJavaObject>();
		static int sLastId;
		protected string mClassName;
		object[] mArgs;
		List<string> mEntries = new List<string>();
		int mId;

		public AndroidJavaObject(string className, params object[] args)
		{
			mClassName = className;
			mArgs = args;
			mId = ++sLastId;
			sLive[mId] = this;
		}
		internal static AndroidJavaObject Raw(IntPtr obj)
		{
			AndroidJavaObject o;
			return sLive.TryGetValue((int)obj, out o) ? o : null;
		}
		internal void Put(object key, object value)
		{
			mEntries.Add(key + "=" + value);
		}
		/// <summary>
		/// Only AndroidJavaObject fields get a value in this stub; every other type gives its
		/// default, unlike Unity, which reads the Java field.
		/// </summary>
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (typeof(FieldType) == typeof(AndroidJavaObject))
				return (FieldType)(object)new AndroidJavaObject(mClassName + "." + fieldName);
			return default(FieldType);
		}
		public void CallStatic(string methodName, params object[] args) { Print("CallStatic", methodName, args); }
		public IntPtr GetRawClass() { return IntPtr.Zero; }
		public IntPtr GetRawObject() { return (IntPtr)mId; }
		public void Dispose() { sLive.Remove(mId); }
		// As Java prints them: a String its text, a map its entries, anything else its class.
		public override string ToString()
		{
			if (mClassName == "java.lang.String" && mArgs.Length == 1)
				return mArgs[0].ToString();
			return mClassName == "java.util.HashMap" ? "{" + string.Join(", ", mEntries) + "}" : mClassName;
		}

		void Print(string kind, string methodName, object[] args)
		{
			Debug.Log(GetType().Name + " " + mClassName + " " + kind + " " + methodName + "(" + string.Join(", ", args) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
