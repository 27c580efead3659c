// Stands in for the Parse .NET/Unity SDK (namespace Parse) and the Parse server behind it: an
// object store by class, done for real on local files. It starts from the JSON file named by env
// PARSE_DATA (default stubs/Plugins/parse-data.json, whose top describes the format); what the
// game saves, deletes and signs up, and the logged-in user, are kept in
// <data folder>/parse-store.json and read back on the next start. Tasks come back already
// completed (failures as faulted tasks). Cloud functions are the server's own code: a call is
// printed and answered with an empty result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public class ParseObject
	{
		internal Dictionary<string, object> data = new Dictionary<string, object>();
		internal HashSet<string> dirty = new HashSet<string>();

		public ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }
		public string ObjectId { get; internal set; }

		public object this[string key]
		{
			get { return data[key]; }
			set
			{
				data[key] = value;
				dirty.Add(key);
			}
		}

		/// <summary>
		/// Converts numbers to the asked number type and lists/dictionaries to the asked element
		/// types; false (and default) when the key is missing or does not convert.
		/// </summary>
		public bool TryGetValue<T>(string key, out T result)
		{
			object v;
			object c;
			if (data.TryGetValue(key, out v) && ParseStore.Convert(v, typeof(T), out c))
			{
				result = (T)c;
				return true;
			}
			result = default(T);
			return false;
		}

		public T Get<T>(string key)
		{
			object c;
			if (!ParseStore.Convert(data[key], typeof(T), out c))
			{
				throw new InvalidCastException(key + " is not a " + typeof(T).Name);
			}
			return (T)c;
		}

		public Task SaveAsync()
		{
			return ParseStore.Save(this);
		}

		public Task DeleteAsync()
		{
			return ParseStore.Delete(this);
		}

		public static ParseObject CreateWithoutData(string className, string objectId)
		{
			ParseObject o = Create(className);
			o.ObjectId = objectId;
			return o;
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		internal static ParseObject Create(string className)
		{
			return className == "_User" ? new ParseUser() : new ParseObject(className);
		}

		/// <summary>
		/// Takes the stored row's values (the password never comes back).
		/// </summary>
		internal void Fill(JsonObject row)
		{
			data.Clear();
			dirty.Clear();
			foreach (KeyValuePair<string, JsonNode> kv in row)
			{
				if (kv.Key == "objectId")
				{
					ObjectId = (string)kv.Value;
				}
				else if (kv.Key != "password")
				{
					data[kv.Key] = ParseStore.Decode(kv.Value);
				}
			}
		}
	}

	public class ParseUser : ParseObject
	{
		public ParseUser() : base("_User")
		{
		}

		public string Username
		{
			get { string s; TryGetValue("username", out s); return s; }
			set { this["username"] = value; }
		}
		public string Password { set { this["password"] = value; } }
		public string Email
		{
			get { string s; TryGetValue("email", out s); return s; }
			set { this["email"] = value; }
		}

		public static ParseUser CurrentUser { get { return ParseStore.CurrentUser; } }

		/// <summary>
		/// Fails when the name is taken; the new user becomes the current one.
		/// </summary>
		public Task SignUpAsync()
		{
			return ParseStore.SignUp(this);
		}

		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			return ParseStore.LogIn(username, password);
		}

		public static void LogOut()
		{
			ParseStore.SetCurrent(null);
		}
	}

	/// <summary>
	/// Immutable, as the SDK's: each Where returns a new query.
	/// </summary>
	public class ParseQuery<T> where T : ParseObject
	{
		string mClassName;
		List<KeyValuePair<string, object>> mWhere = new List<KeyValuePair<string, object>>();

		public ParseQuery(string className)
		{
			mClassName = className;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			ParseQuery<T> q = new ParseQuery<T>(mClassName);
			q.mWhere.AddRange(mWhere);
			q.mWhere.Add(new KeyValuePair<string, object>(key, value));
			return q;
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			List<T> found = new List<T>();
			foreach (JsonObject row in ParseStore.Rows(mClassName))
			{
				bool match = true;
				foreach (KeyValuePair<string, object> w in mWhere)
				{
					match = match && ParseStore.Same(row[w.Key], ParseStore.Encode(w.Value));
				}
				if (match)
				{
					ParseObject o = ParseObject.Create(mClassName);
					o.Fill(row);
					found.Add((T)o);
				}
			}
			return Task.FromResult<IEnumerable<T>>(found);
		}
	}

	public class ParseFile
	{
		public ParseFile(string name, Uri url)
		{
			Name = name;
			Url = url;
		}

		public string Name { get; private set; }
		public Uri Url { get; private set; }
	}

	public static class ParseExtensions
	{
		public static Task<T> FetchAsync<T>(T obj) where T : ParseObject
		{
			JsonObject row = ParseStore.Find(obj.ClassName, obj.ObjectId);
			if (row == null)
			{
				return Task.FromException<T>(new Exception("object not found: " + obj.ClassName + " " + obj.ObjectId));
			}
			obj.Fill(row);
			return Task.FromResult(obj);
		}
	}

	/// <summary>
	/// The link is kept in the user's authData, as the server keeps it.
	/// </summary>
	public static class ParseFacebookUtils
	{
		public static Task LinkAsync(ParseUser user, string facebookId, string accessToken, DateTime tokenExpiration)
		{
			if (user == null)
			{
				return Task.FromException(new Exception("no user to link"));
			}
			foreach (JsonObject row in ParseStore.Rows("_User"))
			{
				JsonObject auth = row["authData"] as JsonObject;
				JsonObject fb = auth == null ? null : auth["facebook"] as JsonObject;
				if (fb != null && (string)fb["id"] == facebookId && (string)row["objectId"] != user.ObjectId)
				{
					return Task.FromException(new Exception("this Facebook account is already linked to another user"));
				}
			}
			Dictionary<string, object> authData = AuthData(user);
			authData["facebook"] = new Dictionary<string, object> {
				{ "id", facebookId }, { "access_token", accessToken }, { "expiration_date", tokenExpiration } };
			user["authData"] = authData;
			return user.SaveAsync();
		}

		public static Task UnlinkAsync(ParseUser user)
		{
			Dictionary<string, object> authData = AuthData(user);
			authData.Remove("facebook");
			user["authData"] = authData;
			return user.SaveAsync();
		}

		public static bool IsLinked(ParseUser user)
		{
			return user != null && AuthData(user).ContainsKey("facebook");
		}

		static Dictionary<string, object> AuthData(ParseUser user)
		{
			Dictionary<string, object> authData;
			user.TryGetValue("authData", out authData);
			return authData ?? new Dictionary<string, object>();
		}
	}

	public static class ParseCloud
	{
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			Debug.Log("ParseCloud." + name + " " + (parameters == null ? "{}" : ParseStore.Encode(parameters).ToJsonString()) + " (not run here)");
			object empty = typeof(T).IsAssignableFrom(typeof(Dictionary<string, object>)) ? new Dictionary<string, object>() : null;
			return Task.FromResult(empty == null ? default(T) : (T)empty);
		}
	}

	public static class ParseAnalytics
	{
		public static Task TrackAppOpenedAsync()
		{
			Debug.Log("ParseAnalytics app opened");
			return Task.FromResult(0);
		}
	}

	public class ParseInitializeBehaviour : MonoBehaviour
	{
		public string applicationID;
		public string dotnetKey;

		public virtual void Awake()
		{
			Debug.Log("Parse initialized for application " + applicationID);
			ParseStore.Rows("_User");
		}
	}

	/// <summary>
	/// The server: rows by class as JSON, each with its objectId. Values are written in Parse's
	/// REST form: numbers, strings, bools, arrays, objects, and {"__type": "Pointer", "className",
	/// "objectId"}, {"__type": "File", "name", "url"}, {"__type": "Date", "iso"}.
	/// </summary>
	public static class ParseStore
	{
		static string sFolder;
		static JsonObject sClasses;
		static string sCurrentId;
		static ParseUser sCurrent;
		static bool sCurrentRead;

		/// <summary>
		/// A new start reads the store again.
		/// </summary>
		internal static void Restart()
		{
			sFolder = null;
		}

		static void Load()
		{
			PluginHost.Check();
			if (sClasses != null && sFolder == Engine.DataFolder)
			{
				return;
			}
			sFolder = Engine.DataFolder;
			sCurrent = null;
			sCurrentRead = false;
			string path = PluginHost.DataFile("parse-store.json");
			if (!File.Exists(path))
			{
				path = Environment.GetEnvironmentVariable("PARSE_DATA");
				if (string.IsNullOrEmpty(path))
				{
					path = PluginHost.RepoFile("stubs/Plugins/parse-data.json");
				}
				if (path == null)
				{
					throw new FileNotFoundException("no Parse data: set PARSE_DATA or run inside the repository");
				}
			}
			JsonDocumentOptions opt = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			JsonObject root = JsonNode.Parse(File.ReadAllText(path), null, opt).AsObject();
			sClasses = (JsonObject)root["classes"] ?? new JsonObject();
			root.Remove("classes");
			sCurrentId = (string)root["currentUser"];
			foreach (KeyValuePair<string, JsonNode> c in sClasses)
			{
				int i = 0;
				foreach (JsonObject row in c.Value.AsArray())
				{
					if (row["objectId"] == null)
					{
						row["objectId"] = c.Key + i;
					}
					i++;
				}
			}
			Debug.Log("Parse store read from " + path);
		}

		static void Write()
		{
			JsonObject root = new JsonObject();
			root["currentUser"] = sCurrentId;
			root["classes"] = sClasses;
			File.WriteAllText(PluginHost.DataFile("parse-store.json"), root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
			root.Remove("classes");
		}

		public static JsonArray Rows(string className)
		{
			Load();
			if (sClasses[className] == null)
			{
				sClasses[className] = new JsonArray();
			}
			return sClasses[className].AsArray();
		}

		public static JsonObject Find(string className, string objectId)
		{
			foreach (JsonObject row in Rows(className))
			{
				if ((string)row["objectId"] == objectId)
				{
					return row;
				}
			}
			return null;
		}

		internal static Task Save(ParseObject o)
		{
			JsonObject row;
			if (o.ObjectId == null)
			{
				row = new JsonObject();
				row["objectId"] = o.ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
				Rows(o.ClassName).Add(row);
			}
			else
			{
				row = Find(o.ClassName, o.ObjectId);
				if (row == null)
				{
					return Task.FromException(new Exception("object not found: " + o.ClassName + " " + o.ObjectId));
				}
			}
			foreach (string key in o.dirty)
			{
				row[key] = Encode(o.data[key]);
			}
			o.dirty.Clear();
			Write();
			return Task.FromResult(0);
		}

		internal static Task Delete(ParseObject o)
		{
			JsonObject row = Find(o.ClassName, o.ObjectId);
			if (row == null)
			{
				return Task.FromException(new Exception("object not found: " + o.ClassName + " " + o.ObjectId));
			}
			Rows(o.ClassName).Remove(row);
			if (o.ObjectId == sCurrentId)
			{
				SetCurrent(null);
			}
			Write();
			return Task.FromResult(0);
		}

		internal static ParseUser CurrentUser
		{
			get
			{
				Load();
				if (!sCurrentRead)
				{
					sCurrentRead = true;
					JsonObject row = sCurrentId == null ? null : Find("_User", sCurrentId);
					if (row != null)
					{
						sCurrent = new ParseUser();
						sCurrent.Fill(row);
					}
				}
				return sCurrent;
			}
		}

		internal static void SetCurrent(ParseUser user)
		{
			Load();
			sCurrentRead = true;
			sCurrent = user;
			sCurrentId = user == null ? null : user.ObjectId;
			Write();
		}

		internal static Task SignUp(ParseUser user)
		{
			string name = user.Username;
			if (string.IsNullOrEmpty(name) || !user.data.ContainsKey("password"))
			{
				return Task.FromException(new Exception("a user needs a username and a password"));
			}
			foreach (JsonObject row in Rows("_User"))
			{
				if ((string)row["username"] == name)
				{
					return Task.FromException(new Exception("username " + name + " already taken"));
				}
			}
			user.ObjectId = null;
			Save(user);
			user.data.Remove("password");
			SetCurrent(user);
			return Task.FromResult(0);
		}

		internal static Task<ParseUser> LogIn(string username, string password)
		{
			foreach (JsonObject row in Rows("_User"))
			{
				if ((string)row["username"] == username && (string)row["password"] == password)
				{
					ParseUser user = new ParseUser();
					user.Fill(row);
					SetCurrent(user);
					return Task.FromResult(user);
				}
			}
			return Task.FromException<ParseUser>(new Exception("invalid login parameters"));
		}

		public static JsonNode Encode(object v)
		{
			if (v == null)
			{
				return null;
			}
			if (v is ParseObject)
			{
				ParseObject o = (ParseObject)v;
				return new JsonObject { ["__type"] = "Pointer", ["className"] = o.ClassName, ["objectId"] = o.ObjectId };
			}
			if (v is ParseFile)
			{
				ParseFile f = (ParseFile)v;
				return new JsonObject { ["__type"] = "File", ["name"] = f.Name, ["url"] = f.Url.ToString() };
			}
			if (v is DateTime)
			{
				return new JsonObject { ["__type"] = "Date", ["iso"] = ((DateTime)v).ToUniversalTime().ToString("o") };
			}
			if (v is string) return JsonValue.Create((string)v);
			if (v is bool) return JsonValue.Create((bool)v);
			if (v is float || v is double || v is decimal) return JsonValue.Create(System.Convert.ToDouble(v));
			if (v.GetType().IsPrimitive) return JsonValue.Create(System.Convert.ToInt64(v));
			if (v is IDictionary)
			{
				JsonObject o = new JsonObject();
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					o[e.Key.ToString()] = Encode(e.Value);
				}
				return o;
			}
			if (v is IEnumerable)
			{
				JsonArray a = new JsonArray();
				foreach (object i in (IEnumerable)v)
				{
					a.Add(Encode(i));
				}
				return a;
			}
			return JsonValue.Create(v.ToString());
		}

		public static object Decode(JsonNode n)
		{
			if (n == null)
			{
				return null;
			}
			if (n is JsonObject)
			{
				JsonObject o = (JsonObject)n;
				string type = o["__type"] is JsonValue ? (string)o["__type"] : null;
				if (type == "Pointer") return ParseObject.CreateWithoutData((string)o["className"], (string)o["objectId"]);
				if (type == "File") return new ParseFile((string)o["name"], new Uri((string)o["url"]));
				if (type == "Date") return DateTime.Parse((string)o["iso"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (KeyValuePair<string, JsonNode> kv in o)
				{
					d[kv.Key] = Decode(kv.Value);
				}
				return d;
			}
			if (n is JsonArray)
			{
				List<object> l = new List<object>();
				foreach (JsonNode i in (JsonArray)n)
				{
					l.Add(Decode(i));
				}
				return l;
			}
			switch (n.GetValueKind())
			{
				case JsonValueKind.String: return (string)n;
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number:
					long l;
					string s = n.ToJsonString();
					if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
					{
						return l;
					}
					return double.Parse(s, CultureInfo.InvariantCulture);
				default: return null;
			}
		}

		/// <summary>
		/// Equality for queries: numbers by value, pointers by class and id.
		/// </summary>
		public static bool Same(JsonNode a, JsonNode b)
		{
			object x = Decode(a);
			object y = Decode(b);
			if (x is ParseObject && y is ParseObject)
			{
				return ((ParseObject)x).ClassName == ((ParseObject)y).ClassName && ((ParseObject)x).ObjectId == ((ParseObject)y).ObjectId;
			}
			if ((x is long || x is double) && (y is long || y is double))
			{
				return System.Convert.ToDouble(x) == System.Convert.ToDouble(y);
			}
			return JsonNode.DeepEquals(a, b);
		}

		internal static bool Convert(object v, Type t, out object result)
		{
			result = null;
			if (v == null)
			{
				return !t.IsValueType;
			}
			if (t.IsInstanceOfType(v))
			{
				result = v;
				return true;
			}
			if (IsNumber(v.GetType()) && IsNumber(t))
			{
				result = System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
				return true;
			}
			Type[] args = t.IsGenericType ? t.GetGenericArguments() : new Type[0];
			object c;
			if (v is IList && args.Length == 1)
			{
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(args[0]));
				foreach (object i in (IList)v)
				{
					if (!Convert(i, args[0], out c))
					{
						return false;
					}
					list.Add(c);
				}
				result = list;
				return t.IsInstanceOfType(list);
			}
			if (v is IDictionary && args.Length == 2 && args[0] == typeof(string))
			{
				IDictionary dict = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args));
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					if (!Convert(e.Value, args[1], out c))
					{
						return false;
					}
					dict[e.Key] = c;
				}
				result = dict;
				return t.IsInstanceOfType(dict);
			}
			return false;
		}

		static bool IsNumber(Type t)
		{
			TypeCode c = Type.GetTypeCode(t);
			return c >= TypeCode.SByte && c <= TypeCode.Decimal;
		}
	}
}
