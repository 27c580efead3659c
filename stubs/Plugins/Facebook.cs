// Stands in for the Facebook SDK for Unity: FB, FBResult, FbDebug, Facebook.HttpMethod, the
// delegates, Facebook.MiniJSON.Json and the SDK sample's Util. There is no network: the account
// is the JSON file named by env FB_ACCOUNT, read at each login, for example
//   {"id": "1001", "name": "Ann Lee", "token": "any-token", "score": 0,
//    "friends": [{"id": "1002", "name": "Bob Ray", "score": 1200}]}
// (score optional, 0 when missing). Without the file, login answers an error.
// FB.API answers: GET "/me" and "/me?fields=..." (id, name, first_name = first word of name,
// and the friends when the query names them), "/ID/picture?width=&height=" (a blank texture),
// "/APPID/scores" (the player and friends in Facebook's scores shape), POST "/me/scores" (a
// score above 0, as the Graph API asks, is written back to the file). Feed and AppRequest
// print what would be posted.
// Answers arrive on the next frame, as the SDK's do (FB.Init answers at once).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Facebook.MiniJSON;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
}

namespace Facebook.MiniJSON
{
	/// <summary>
	/// JSON text to Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string,
	/// bool or null, and back.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			JsonDocumentOptions opt = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, opt))
				{
					return Read(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						d[p.Name] = Read(p.Value);
					}
					return d;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement i in e.EnumerateArray())
					{
						l.Add(Read(i));
					}
					return l;
				case JsonValueKind.Number:
					long n;
					if (e.TryGetInt64(out n))
					{
						return n;
					}
					return e.GetDouble();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms))
			{
				Write(w, obj);
			}
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) { w.WriteNullValue(); }
			else if (v is string) { w.WriteStringValue((string)v); }
			else if (v is bool) { w.WriteBooleanValue((bool)v); }
			else if (v is float || v is double || v is decimal) { w.WriteNumberValue(Convert.ToDouble(v)); }
			else if (v is IConvertible && v.GetType().IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); }
			else if (v is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					w.WritePropertyName(e.Key.ToString());
					Write(w, e.Value);
				}
				w.WriteEndObject();
			}
			else if (v is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object i in (IEnumerable)v)
				{
					Write(w, i);
				}
				w.WriteEndArray();
			}
			else { w.WriteStringValue(v.ToString()); }
		}
	}
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

public class FBResult
{
	public FBResult(string text, string error, Texture2D texture)
	{
		Text = text;
		Error = error;
		Texture = texture;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }
}

public static class FbDebug
{
	public static void Log(string msg)
	{
		Debug.Log(msg);
	}
}

public static class FB
{
	static string sAccountPath;
	static Dictionary<string, object> sAccount;

	public static string AppId { get { return "100000000000001"; } }
	public static bool IsLoggedIn { get { PluginHost.Check(); return sAccount != null; } }
	public static string UserId { get { return IsLoggedIn ? sAccount["id"] as string : string.Empty; } }
	public static string AccessToken { get { return IsLoggedIn ? sAccount.GetValueOrDefault("token") as string : string.Empty; } }

	internal static void Restart()
	{
		sAccount = null;
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		PluginHost.Check();
		Debug.Log("FB.Init");
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	/// <summary>
	/// Logged in (or not) when the answer arrives, as after the SDK's login dialog.
	/// </summary>
	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		PluginHost.Check();
		string path = Environment.GetEnvironmentVariable("FB_ACCOUNT");
		Dictionary<string, object> account = null;
		string error = null;
		string text = null;
		if (string.IsNullOrEmpty(path))
		{
			error = "FB_ACCOUNT is not set";
		}
		else if (!File.Exists(path))
		{
			error = "no account file " + path;
		}
		else
		{
			account = Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
			if (account == null || !(account.GetValueOrDefault("id") is string) || !(account.GetValueOrDefault("name") is string))
			{
				account = null;
				error = "the account file " + path + " needs an id and a name";
			}
			else
			{
				text = Json.Serialize(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", account["id"] }, { "access_token", account.GetValueOrDefault("token") } });
			}
		}
		Debug.Log("FB.Login " + scope + ": " + (error == null ? "logged in as " + account["name"] : error));
		FBResult result = new FBResult(text, error, null);
		PluginHost.Later(delegate
		{
			sAccount = account;
			sAccountPath = path;
			if (callback != null)
			{
				callback(result);
			}
		});
	}

	public static void Logout()
	{
		PluginHost.Check();
		sAccount = null;
		Debug.Log("FB.Logout");
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		PluginHost.Check();
		string path = query.Split('?')[0];
		string text = null;
		string error = null;
		Texture2D texture = null;
		long score;
		if (path.EndsWith("/picture"))
		{
			texture = new Texture2D(Arg(query, "width"), Arg(query, "height"));
			text = string.Empty;
		}
		else if (sAccount == null)
		{
			error = "not logged in";
		}
		else if (method == Facebook.HttpMethod.GET && path == "/me")
		{
			text = Json.Serialize(Profile(sAccount, query.Contains("friends")));
		}
		else if (method == Facebook.HttpMethod.GET && path == "/" + AppId + "/scores")
		{
			text = Json.Serialize(new Dictionary<string, object> { { "data", Scores() } });
		}
		else if (method == Facebook.HttpMethod.POST && path == "/me/scores" && formData != null &&
			long.TryParse(formData.GetValueOrDefault("score"), out score) && score > 0)
		{
			sAccount["score"] = score;
			File.WriteAllText(sAccountPath, Json.Serialize(sAccount));
			Debug.Log("FB score posted for " + sAccount["name"] + ": " + score);
			text = "true";
		}
		else if (method == Facebook.HttpMethod.POST && path == "/me/scores")
		{
			error = "(#100) score must be a number above 0";
		}
		else
		{
			error = "unsupported request " + method + " " + query;
		}
		if (error != null)
		{
			Debug.Log("FB.API " + query + ": " + error);
		}
		Answer(callback, text, error, texture);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
		string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "",
		string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null,
		FacebookDelegate callback = null)
	{
		// The feed dialog is the SDK's own: it takes the post logged in or not.
		Debug.Log("FB.Feed to '" + toId + "': " + linkName + " | " + linkCaption + " | " + linkDescription +
			" | link " + link + " | picture " + picture);
		Answer(callback, Json.Serialize(new Dictionary<string, object> { { "id", UserId + "_1" } }), null, null);
	}

	public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		if (!IsLoggedIn)
		{
			Answer(callback, null, "not logged in", null);
			return;
		}
		Debug.Log("FB.AppRequest '" + title + "': " + message + " to " + (to == null ? filters : string.Join(",", to)));
		Answer(callback, Json.Serialize(new Dictionary<string, object> { { "request", "1" }, { "to", to ?? new string[0] } }), null, null);
	}

	static void Answer(FacebookDelegate callback, string text, string error, Texture2D texture)
	{
		if (callback != null)
		{
			FBResult result = new FBResult(text, error, texture);
			PluginHost.Later(delegate { callback(result); });
		}
	}

	static int Arg(string query, string name)
	{
		int v;
		foreach (string part in query.Substring(query.IndexOf('?') + 1).Split('&'))
		{
			if (part.StartsWith(name + "=") && int.TryParse(part.Substring(name.Length + 1), out v))
			{
				return v;
			}
		}
		return 50;
	}

	static Dictionary<string, object> Profile(Dictionary<string, object> person, bool withFriends)
	{
		string name = (string)person["name"];
		Dictionary<string, object> p = new Dictionary<string, object>();
		p["id"] = person["id"];
		p["name"] = name;
		p["first_name"] = name.Split(' ')[0];
		if (withFriends)
		{
			List<object> friends = new List<object>();
			foreach (Dictionary<string, object> f in Friends())
			{
				friends.Add(Profile(f, false));
			}
			p["friends"] = new Dictionary<string, object> { { "data", friends } };
		}
		return p;
	}

	static List<Dictionary<string, object>> Friends()
	{
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		List<object> friends = sAccount.GetValueOrDefault("friends") as List<object>;
		if (friends != null)
		{
			foreach (object f in friends)
			{
				list.Add((Dictionary<string, object>)f);
			}
		}
		return list;
	}

	/// <summary>
	/// Scores of the player and friends, highest first, as Facebook's "data" entries.
	/// </summary>
	static List<object> Scores()
	{
		List<Dictionary<string, object>> people = Friends();
		people.Insert(0, sAccount);
		List<object> data = new List<object>();
		foreach (Dictionary<string, object> p in people)
		{
			Dictionary<string, object> entry = new Dictionary<string, object>();
			entry["user"] = new Dictionary<string, object> { { "id", p["id"] }, { "name", p["name"] } };
			entry["score"] = Convert.ToInt64(p.GetValueOrDefault("score") ?? 0L);
			entry["application"] = new Dictionary<string, object> { { "id", AppId } };
			data.Add(entry);
		}
		data.Sort(delegate(object a, object b)
		{
			return ((long)((Dictionary<string, object>)b)["score"]).CompareTo((long)((Dictionary<string, object>)a)["score"]);
		});
		return data;
	}
}

/// <summary>
/// The helpers of the SDK's sample scene.
/// </summary>
public static class Util
{
	public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
	{
		string query = string.Empty;
		if (width != null) query += "&width=" + width;
		if (height != null) query += "&height=" + height;
		if (type != null) query += "&type=" + type;
		string url = "/" + facebookID + "/picture";
		return query == string.Empty ? url : url + "?" + query.Substring(1);
	}

	/// <summary>
	/// The profile's text fields (id, name, first_name) by name.
	/// </summary>
	public static Dictionary<string, string> DeserializeJSONProfile(string response)
	{
		Dictionary<string, string> profile = new Dictionary<string, string>();
		Dictionary<string, object> obj = Json.Deserialize(response) as Dictionary<string, object>;
		if (obj != null)
		{
			foreach (KeyValuePair<string, object> kv in obj)
			{
				if (kv.Value is string)
				{
					profile[kv.Key] = (string)kv.Value;
				}
			}
		}
		return profile;
	}

	/// <summary>
	/// The "data" list of a scores answer.
	/// </summary>
	public static List<object> DeserializeScores(string response)
	{
		Dictionary<string, object> obj = Json.Deserialize(response) as Dictionary<string, object>;
		List<object> scores = obj == null ? null : obj.GetValueOrDefault("data") as List<object>;
		return scores ?? new List<object>();
	}
}
