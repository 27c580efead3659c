// Stands in for the engine's scene and prefab files: JSON layouts under the assets folder.
//   Assets/Scenes/scenes.json     the scene list, a JSON array of scene names by build index.
//   Assets/Scenes/<Name>.json     a scene: a JSON array of root nodes.
//   Assets/<Path>.json            a prefab: one root node (Resources.Load("X") reads Resources/X).
// A node: {"name": "X", "tag": "Untagged", "layer": 8 or "UI", "active": true,
//   "position": [x,y,z], "rotation": [ex,ey,ez], "scale": [x,y,z],      (local; all optional)
//   "components": [{"type": "ClassName", "<field or property>": value, ...}], "children": [node, ...]}
// Component members (fields public or private, properties with a setter) take JSON values
// converted by the member's type: numbers, strings, bools; enums by name or number;
// Vector2/Vector3/Color/Rect and Quaternion (as euler angles) as number arrays; arrays and
// List<T> as arrays; plain [Serializable] classes (and AnimationClip) as objects. Strings name
// engine objects: "@" the layout's root, "@A/B" child names walked from the root (in a scene, A
// is a root object); "prefab:Path" the layout Assets/<Path>.json loaded once as a prefab;
// "asset:Name" a blank asset of the member's type named Name. A Component-typed member takes
// that component of the named object. Prefabs receive no messages and are not found by Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Layout
	{
		static Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();
		static List<string> sScenes;

		class Context
		{
			public bool prefab;
			public List<GameObject> roots = new List<GameObject>();
			public List<KeyValuePair<object, JsonElement>> members = new List<KeyValuePair<object, JsonElement>>();
		}

		internal static void Reset()
		{
			sPrefabs.Clear();
			sScenes = null;
		}

		internal static List<string> SceneNames()
		{
			if (sScenes == null)
				sScenes = JsonSerializer.Deserialize<List<string>>(File.ReadAllText(Path.Combine(Engine.AssetsRoot, "Scenes", "scenes.json")));
			return sScenes;
		}

		internal static GameObject LoadPrefab(string path)
		{
			GameObject go;
			if (sPrefabs.TryGetValue(path, out go))
				return go;
			string file = Path.Combine(Engine.AssetsRoot, path + ".json");
			if (!File.Exists(file))
			{
				Debug.LogWarning("Layout: no " + path + ".json");
				sPrefabs[path] = null;
				return null;
			}
			Context ctx = new Context { prefab = true };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				go = Build(doc.RootElement, null, ctx);
				sPrefabs[path] = go;
				Apply(ctx);
			}
			return go;
		}

		internal static void LoadScene(string name)
		{
			Context ctx = new Context();
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(Engine.AssetsRoot, "Scenes", name + ".json"))))
			{
				foreach (JsonElement node in doc.RootElement.EnumerateArray())
					Build(node, null, ctx);
				Apply(ctx);
			}
			foreach (GameObject root in ctx.roots)
				Engine.Refresh(root);
		}

		static GameObject Build(JsonElement node, Transform parent, Context ctx)
		{
			JsonElement v;
			GameObject go = new GameObject(node.TryGetProperty("name", out v) ? v.GetString() : "GameObject", ctx.prefab);
			if (parent == null)
				ctx.roots.Add(go);
			else
			{
				go.mTransform.mParent = parent;
				parent.mChildren.Add(go.mTransform);
			}
			if (node.TryGetProperty("tag", out v))
				go.tag = v.GetString();
			if (node.TryGetProperty("layer", out v))
				go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
			if (node.TryGetProperty("active", out v))
				go.mActive = v.GetBoolean();
			if (node.TryGetProperty("position", out v))
				go.mTransform.localPosition = (Vector3)Convert(v, typeof(Vector3), ctx);
			if (node.TryGetProperty("rotation", out v))
				go.mTransform.localRotation = (Quaternion)Convert(v, typeof(Quaternion), ctx);
			if (node.TryGetProperty("scale", out v))
				go.mTransform.localScale = (Vector3)Convert(v, typeof(Vector3), ctx);
			if (node.TryGetProperty("components", out v))
				foreach (JsonElement comp in v.EnumerateArray())
				{
					string typeName = comp.GetProperty("type").GetString();
					Type type = Engine.FindType(typeName);
					if (type == null)
					{
						Debug.LogError("Layout: no component class " + typeName);
						continue;
					}
					Component c = go.GetComponent(type);
					if (type != typeof(Transform))
					{
						c = (Component)Activator.CreateInstance(type, true);
						Engine.InitSerialized(c, 0);
						c.mGameObject = go;
						go.mComponents.Add(c);
						if (c is MonoBehaviour && !ctx.prefab)
							Engine.sBehaviours.Add((MonoBehaviour)c);
					}
					ctx.members.Add(new KeyValuePair<object, JsonElement>(c, comp));
				}
			if (node.TryGetProperty("children", out v))
				foreach (JsonElement child in v.EnumerateArray())
					Build(child, go.mTransform, ctx);
			return go;
		}

		static void Apply(Context ctx)
		{
			foreach (KeyValuePair<object, JsonElement> m in ctx.members)
				SetMembers(m.Key, m.Value, ctx);
		}

		static void SetMembers(object target, JsonElement obj, Context ctx)
		{
			foreach (JsonProperty p in obj.EnumerateObject())
				if (p.Name != "type" || !(target is Component))
					SetMember(target, p.Name, p.Value, ctx);
		}

		static void SetMember(object target, string name, JsonElement value, Context ctx)
		{
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null)
				{
					f.SetValue(target, Convert(value, f.FieldType, ctx));
					return;
				}
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.GetSetMethod(true) != null)
				{
					p.SetValue(target, Convert(value, p.PropertyType, ctx));
					return;
				}
			}
			Debug.LogWarning("Layout: " + target.GetType().Name + " has no member " + name);
		}

		static object Convert(JsonElement v, Type t, Context ctx)
		{
			switch (v.ValueKind)
			{
			case JsonValueKind.Null:
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			case JsonValueKind.String:
				string s = v.GetString();
				if (typeof(Object).IsAssignableFrom(t))
					return Reference(s, t, ctx);
				if (t.IsEnum)
					return Enum.Parse(t, s);
				return t == typeof(string) || t == typeof(object) ? s : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
			case JsonValueKind.True:
			case JsonValueKind.False:
				return v.GetBoolean();
			case JsonValueKind.Number:
				if (t.IsEnum)
					return Enum.ToObject(t, v.GetInt32());
				if (t == typeof(LayerMask))
					return (LayerMask)v.GetInt32();
				return System.Convert.ChangeType(v.GetDouble(), t == typeof(object) ? typeof(double) : t, CultureInfo.InvariantCulture);
			case JsonValueKind.Array:
				return ConvertArray(v, t, ctx);
			default:
				object o = Activator.CreateInstance(t, true);
				Engine.InitSerialized(o, 1);
				SetMembers(o, v, ctx);
				return o;
			}
		}

		static object ConvertArray(JsonElement v, Type t, Context ctx)
		{
			if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Rect) || t == typeof(Quaternion))
			{
				float[] n = new float[4];
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray())
					if (i < 4)
						n[i++] = e.GetSingle();
				if (t == typeof(Vector2))
					return new Vector2(n[0], n[1]);
				if (t == typeof(Vector3))
					return new Vector3(n[0], n[1], n[2]);
				if (t == typeof(Color))
					return new Color(n[0], n[1], n[2], i > 3 ? n[3] : 1f);
				if (t == typeof(Rect))
					return new Rect(n[0], n[1], n[2], n[3]);
				return Quaternion.Euler(n[0], n[1], n[2]);
			}
			Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
			foreach (JsonElement e in v.EnumerateArray())
				list.Add(Convert(e, element, ctx));
			if (!t.IsArray)
				return list;
			Array a = Array.CreateInstance(element, list.Count);
			list.CopyTo(a, 0);
			return a;
		}

		static object Reference(string s, Type t, Context ctx)
		{
			GameObject go = null;
			if (s.StartsWith("asset:"))
			{
				Type asset = t.IsAbstract || t == typeof(Object) || t == typeof(Texture) ? typeof(Texture2D) : t;
				Object o = (Object)Activator.CreateInstance(asset, true);
				o.name = s.Substring(6);
				return o;
			}
			if (s.StartsWith("prefab:"))
				go = LoadPrefab(s.Substring(7));
			else if (s.StartsWith("@"))
				go = Find(s.Substring(1), ctx);
			else
				Debug.LogWarning("Layout: cannot read reference " + s);
			if (go == null)
			{
				Debug.LogWarning("Layout: nothing at " + s);
				return null;
			}
			if (t.IsAssignableFrom(typeof(GameObject)))
				return go;
			Component c = go.GetComponent(t);
			if (c == null)
				Debug.LogWarning("Layout: " + s + " has no " + t.Name);
			return c;
		}

		static GameObject Find(string path, Context ctx)
		{
			if (ctx.prefab || path == "")
			{
				Transform t = path == "" ? ctx.roots[0].transform : ctx.roots[0].transform.Find(path);
				return t != null ? t.gameObject : null;
			}
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject root in ctx.roots)
				if (root.name == first)
				{
					Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
					if (t != null)
						return t.gameObject;
				}
			return null;
		}
	}
}
