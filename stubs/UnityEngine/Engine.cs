// Stands in for the engine's player loop. Engine is the host API (boot, frames, input) used by
// play/ and the tests; the rest runs messages by name through reflection, coroutines, invokes,
// destroys, Instantiate's deep clone and level loads. Frames run on fixed game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances exactly this much game time here, while Unity's deltaTime follows
		/// the real length of each frame.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		public static event Action<string> Log;
		public static string AssetsRoot { get; private set; }
		public static string DataFolder { get; private set; }
		public static bool QuitRequested { get; internal set; }

		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static List<Coroutine> sCoroutines = new List<Coroutine>();
		static List<Invocation> sInvokes = new List<Invocation>();
		static List<KeyValuePair<Object, double>> sDestroys = new List<KeyValuePair<Object, double>>();
		static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
		static Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
		static long sTick;
		static GameObject sMouseDown, sMouseUp;

		class Invocation
		{
			public MonoBehaviour b;
			public string name;
			public double time;
			public float rate;
			public bool dead;
		}

		// ---- host API

		public static void Boot(string assetsRoot, string dataFolder)
		{
			Quit();
			AssetsRoot = assetsRoot;
			DataFolder = dataFolder;
			Directory.CreateDirectory(dataFolder);
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			// Every boot reseeds Random with 1, so runs repeat exactly; Unity seeds it differently
			// on each launch.
			Random.Seed(1);
			Application.Reset();
			Layout.Reset();
			Physics.Reset();
			PlayerPrefs.Load();
			Application.LoadNow(0, null);
		}

		// Quitting the player: OnApplicationQuit, then every object is destroyed and, as the engine
		// does on quit, the PlayerPrefs are written.
		public static void Quit()
		{
			SendToAll("OnApplicationQuit", null);
			foreach (GameObject go in sObjects.ToArray())
				if (go.mTransform.mParent == null)
					Kill(go);
			sObjects.Clear();
			sBehaviours.Clear();
			sCoroutines.Clear();
			sInvokes.Clear();
			sDestroys.Clear();
			sMouseDown = sMouseUp = null;
			if (DataFolder != null)
				PlayerPrefs.Save();
		}

		public static void SendToAll(string message, object arg)
		{
			foreach (MonoBehaviour b in sBehaviours.ToArray())
				if (!b.mDestroyed && b.mGameObject.mLive)
					Send(b, message, arg);
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds / FrameTime - 0.001); i > 0; i--)
				Frame();
		}

		// A touch on the object: OnMouseDown this frame, OnMouseUp the next, the mouse to match.
		public static void Tap(GameObject go)
		{
			Input.SetMouse(new Vector3(Screen.width / 2, Screen.height / 2, 0), true);
			sMouseDown = go;
			Frame();
			Input.SetMouse(Input.mousePosition, false);
			sMouseUp = go;
			Frame();
		}

		// Mouse down at the centre, dragged 200 px over four frames, then released; a swipe that
		// starts on an object gives it OnMouseDown and OnMouseUp.
		public static void Swipe(Vector2 direction, GameObject on = null)
		{
			Vector3 start = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Input.SetMouse(start, true);
			sMouseDown = on;
			Frame();
			for (int i = 1; i <= 4; i++)
			{
				Input.SetMouse(start + (Vector3)direction * (50f * i), true);
				Frame();
			}
			Input.SetMouse(Input.mousePosition, false);
			sMouseUp = on;
			Frame();
		}

		public static void KeyEscape() { Input.sEscapeNext = true; Frame(); }
		public static void PressGui(string label) { GUI.sPress = label; Frame(); }
		public static void TypeGui(string text, int area) { GUI.sType = text; GUI.sTypeArea = area; Frame(); }
		public static List<string> GuiControls { get { return GUI.sLast; } }
		public static bool Receives(MonoBehaviour b, string message) { return FindMethod(b.GetType(), message) != null; }

		// ---- the frame

		public static void Frame()
		{
			Input.BeginFrame();
			Time.BeginFrame();
			Physics.Step(Time.deltaTime);
			if (sMouseDown != null && sMouseDown.mLive)
				SendMouse(sMouseDown, "OnMouseDown");
			if (sMouseUp != null && sMouseUp.mLive)
				SendMouse(sMouseUp, "OnMouseUp");
			sMouseDown = sMouseUp = null;
			MonoBehaviour[] list = sBehaviours.ToArray();
			foreach (MonoBehaviour b in list)
				if (Active(b) && !b.mStarted)
				{
					b.mStarted = true;
					Send(b, "Start", null);
				}
			Pass(list, "Update");
			RunInvokes();
			RunCoroutines(false);
			Pass(list, "LateUpdate");
			// Destroys take effect after the updates, before drawing and the end of the frame.
			foreach (KeyValuePair<Object, double> d in sDestroys.ToArray())
				if (d.Value <= Time.sTime)
				{
					sDestroys.Remove(d);
					DestroyNow(d.Key);
				}
			sObjects.RemoveAll(go => go.mDestroyed);
			sBehaviours.RemoveAll(b => b.mDestroyed);
			GUI.BeginPass();
			Pass(sBehaviours.ToArray(), "OnGUI");
			GUI.EndPass();
			Application.EndFrame(true);
			RunCoroutines(true);
			Application.EndFrame(false);
		}

		static bool Active(MonoBehaviour b) { return !b.mDestroyed && b.enabled && b.mGameObject.mLive; }

		static void Pass(MonoBehaviour[] list, string message)
		{
			foreach (MonoBehaviour b in list)
				if (b.mStarted && Active(b))
					Send(b, message, null);
		}

		// Like collision events, mouse events reach disabled behaviours too.
		static void SendMouse(GameObject go, string message)
		{
			foreach (Component c in go.mComponents.ToArray())
				if (c is MonoBehaviour && !c.mDestroyed && go.mLive)
					Send((MonoBehaviour)c, message, null);
		}

		// ---- messages

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (sMethods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
					{
						found = m;
						break;
					}
			sMethods[key] = found;
			return found;
		}

		// Calls the method of that name if the behaviour has one; an IEnumerator it returns runs as
		// a coroutine. Exceptions are logged, as the engine does, and the frame goes on.
		internal static bool Send(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new object[] { arg == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : arg };
			try
			{
				IEnumerator routine = m.Invoke(b, args) as IEnumerator;
				if (routine != null)
					StartCoroutine(b, routine, name);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return true;
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			string where = "";
			foreach (string line in (e.StackTrace ?? "").Split('\n'))
				if (!line.Contains(" System.") && !line.Contains("InvokeStub_") && where.Split('\n').Length < 4)
					where += "\n" + line.TrimEnd();
			Debug.LogError(e.GetType().Name + ": " + e.Message + where);
		}

		internal static void Write(string text)
		{
			if (Log != null)
				Log(text);
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (sTypes.TryGetValue(name, out found))
				return found;
			foreach (string an in new string[] { "Assembly-CSharp", "Plugins" })
				try { Assembly.Load(an); } catch (Exception) { }
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
						found = t;
			}
			sTypes[name] = found;
			return found;
		}

		// ---- activation: Awake when first alive, OnEnable/OnDisable as it comes and goes

		internal static void Refresh(GameObject go)
		{
			bool live = !go.mPrefab && !go.mDestroyed && go.activeInHierarchy;
			if (live != go.mLive)
			{
				go.mLive = live;
				foreach (Component c in go.mComponents.ToArray())
				{
					if (c.mDestroyed)
						continue;
					if (live)
						Wake(c);
					else
						Sleep(c);
					if (go.mLive != live)
						return;
				}
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
				Refresh(child.mGameObject);
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (!c.mAwoken)
			{
				c.mAwoken = true;
				if (b != null)
					Send(b, "Awake", null);
			}
			if (c.mDestroyed || !c.mGameObject.mLive)
				return;
			if (b == null)
				c.OnLive();
			else if (b.enabled)
				Send(b, "OnEnable", null);
		}

		static void Sleep(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.mAwoken)
				return;
			if (b.enabled)
				Send(b, "OnDisable", null);
			StopCoroutines(b, null);
		}

		// ---- destroy

		internal static void Destroy(Object obj, float t)
		{
			if (obj != null)
				sDestroys.Add(new KeyValuePair<Object, double>(obj, Time.sTime + t));
		}

		static void DestroyNow(Object o)
		{
			if (o.mDestroyed)
				return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null)
			{
				if (go.mPrefab)
				{
					Debug.LogError("Destroying assets is not permitted: " + go.name);
					return;
				}
				Kill(go);
				Transform p = go.mTransform.mParent;
				if (p != null)
					p.mChildren.Remove(go.mTransform);
				go.mTransform.mParent = null;
			}
			else if (c != null)
			{
				// A Transform, or a component of a prefab, is left as it is with no message here,
				// while Unity logs an error for both.
				if (c is Transform || c.mGameObject.mPrefab)
					return;
				if (c.mGameObject.mLive)
					Sleep(c);
				if (c.mAwoken && c is MonoBehaviour)
					Send((MonoBehaviour)c, "OnDestroy", null);
				c.mDestroyed = true;
				c.mGameObject.mComponents.Remove(c);
			}
			else
				o.mDestroyed = true;
		}

		internal static void Kill(GameObject go)
		{
			if (go.mDestroyed)
				return;
			Component[] comps = go.mComponents.ToArray();
			if (go.mLive)
				foreach (Component c in comps)
					Sleep(c);
			go.mLive = false;
			foreach (Component c in comps)
				if (c.mAwoken && c is MonoBehaviour && !c.mDestroyed)
					Send((MonoBehaviour)c, "OnDestroy", null);
			foreach (Transform child in go.mTransform.mChildren.ToArray())
				Kill(child.mGameObject);
			go.mDestroyed = true;
			foreach (Component c in comps)
			{
				c.mDestroyed = true;
				if (c is MonoBehaviour)
					StopCoroutines((MonoBehaviour)c, null);
			}
		}

		// ---- invoke

		internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate)
		{
			sInvokes.Add(new Invocation { b = b, name = name, time = Time.sTime + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour b, string name)
		{
			foreach (Invocation i in sInvokes)
				if (i.b == (object)b && (name == null || i.name == name))
					i.dead = true;
			sInvokes.RemoveAll(i => i.dead);
		}

		internal static bool IsInvoking(MonoBehaviour b, string name)
		{
			foreach (Invocation i in sInvokes)
				if (!i.dead && i.b == (object)b && i.name == name)
					return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (Invocation i in sInvokes.ToArray())
			{
				if (i.dead || i.b.mDestroyed)
					i.dead = true;
				else if (i.time <= Time.sTime + 1E-6)
				{
					if (i.rate < 0)
						i.dead = true;
					else
						i.time += i.rate;
					if (!Send(i.b, i.name, null))
						Debug.LogError("Trying to Invoke method: " + i.b.GetType().Name + "." + i.name + " couldn't be called.");
				}
			}
			sInvokes.RemoveAll(i => i.dead);
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string name)
		{
			if (!b.mGameObject.mLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { mOwner = b, mName = name };
			c.mStack.Push(routine);
			sCoroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour b, string name)
		{
			foreach (Coroutine c in sCoroutines)
				if (c.mOwner == (object)b && (name == null || c.mName == name))
					c.mDone = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			sTick++;
			foreach (Coroutine c in sCoroutines.ToArray())
				if (!c.mDone && Ready(c, endOfFrame))
					Step(c);
			sCoroutines.RemoveAll(c => c.mDone);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.mWait;
			if (w is WaitForEndOfFrame)
				return endOfFrame && c.mTick < sTick;
			if (endOfFrame || c.mFrame >= Time.frameCount)
				return false;
			if (w is WaitForSeconds)
				return Time.sTime + 1E-6 >= c.mUntil;
			if (w is Coroutine)
				return ((Coroutine)w).mDone;
			if (w is WWW)
				return ((WWW)w).isDone;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			return true;
		}

		static void Step(Coroutine c)
		{
			while (!c.mDone)
			{
				IEnumerator top = c.mStack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					c.mDone = true;
					return;
				}
				if (c.mDone)
					return;
				if (!moved)
				{
					c.mStack.Pop();
					c.mDone = c.mStack.Count == 0;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.mStack.Push((IEnumerator)y);
					continue;
				}
				c.mWait = y;
				c.mFrame = Time.frameCount;
				c.mTick = sTick;
				if (y is WaitForSeconds)
					c.mUntil = Time.sTime + ((WaitForSeconds)y).mSeconds;
				return;
			}
		}

		// ---- Instantiate: a deep clone, references inside the original remapped to the clone

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (src == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			Transform t = root.mTransform;
			t.localPosition = position ?? src.transform.position;
			t.localRotation = rotation ?? src.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			Refresh(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.mActive = src.mActive;
			map[src] = go;
			map[src.mTransform] = go.mTransform;
			Transform t = go.mTransform;
			t.localPosition = src.mTransform.localPosition;
			t.localRotation = src.mTransform.localRotation;
			t.localScale = src.mTransform.localScale;
			if (parent != null)
			{
				t.mParent = parent;
				parent.mChildren.Add(t);
			}
			foreach (Component c in src.mComponents)
			{
				if (c is Transform || c.mDestroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.mGameObject = go;
				go.mComponents.Add(copy);
				if (copy is MonoBehaviour)
					sBehaviours.Add((MonoBehaviour)copy);
				map[c] = copy;
			}
			foreach (Transform child in src.mTransform.mChildren)
				CopyTree(child.mGameObject, t, map);
			return go;
		}

		// Copies what the engine would serialize: fields of plain values, strings, engine objects,
		// arrays, lists and [Serializable] classes; other fields keep what the constructor made.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour))
					continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
						f.SetValue(dst, CopyValue(f.GetValue(src), map));
			}
		}

		// As the engine's serializer leaves a new script: the public and [SerializeField] fields that
		// are null strings, arrays, lists or [Serializable] classes become empty ones.
		internal static void InitSerialized(object o, int depth)
		{
			if (o.GetType().Assembly == typeof(Engine).Assembly || depth > 7)
				return;
			for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					Type ft = f.FieldType;
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))
						|| !Serializable(ft) || ft.IsValueType || ft.IsAbstract || typeof(Object).IsAssignableFrom(ft) || f.GetValue(o) != null
						|| (ft.IsClass && !ft.IsArray && ft != typeof(string) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null))
						continue;
					object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft, true);
					if (!ft.IsArray && !(v is IList) && !(v is string))
						InitSerialized(v, depth + 1);
					f.SetValue(o, v);
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			// An array or List counts as serializable here even when its element is itself an
			// array or List, while Unity's serializer skips such nested collections.
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			IList list = v as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list)
					copy.Add(CopyValue(e, map));
				return copy;
			}
			object plain = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, plain, map);
			return plain;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal string mName;
		internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal double mUntil;
		internal int mFrame;
		internal long mTick;
		internal bool mDone;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
