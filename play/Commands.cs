// The start's commands, one a line; Execute returns the text to print (null after quit):
//   wait SECONDS, tap NAME (or the path that screen prints), swipe left|right|up|down [NAME] (starting on that object), alert LABEL, gui LABEL, type [#N] TEXT
//   (the Nth text area drawn, the first without #N),
//   key escape, screen (screens, texts, tappables, an open alert, playing audio, a time scale
//   other than 1, OnGUI controls), quit. After each input command a few frames run so its effects show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Commands
{
	const float Settle = 0.1f;

	public static string FindAssets()
	{
		foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Assets", "Scenes", "scenes.json")))
					return Path.Combine(d.FullName, "Assets");
		return null;
	}

	public static string Execute(string line)
	{
		line = line.Trim();
		if (line == "" || line.StartsWith("#"))
			return "";
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (cmd)
		{
		case "wait":
			float seconds;
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				return "error: wait needs seconds";
			Engine.Run(seconds);
			return "";
		case "tap":
			GameObject go = FindTappable(arg) ?? GameObject.Find(arg);
			if (go == null || (go.collider != null && !go.collider.enabled))
				return "error: no active object " + arg;
			Engine.Tap(go);
			break;
		case "swipe":
			string[] swipe = arg.Split(new char[] { ' ' }, 2);
			GameObject on = swipe.Length > 1 ? FindTappable(swipe[1]) ?? GameObject.Find(swipe[1]) : null;
			if (swipe.Length > 1 && on == null)
				return "error: no active object " + swipe[1];
			arg = swipe[0];
			Vector2 dir = arg == "left" ? new Vector2(-1, 0) : arg == "right" ? new Vector2(1, 0) : arg == "up" ? new Vector2(0, 1) : arg == "down" ? new Vector2(0, -1) : Vector2.zero;
			if (dir.x == 0 && dir.y == 0)
				return "error: swipe left|right|up|down";
			Engine.Swipe(dir, on);
			break;
		case "alert":
			if (AndroidBridge.OpenAlert == null)
				return "error: no open alert";
			AndroidBridge.Press(arg);
			Engine.Frame();
			break;
		case "gui":
			Engine.PressGui(arg);
			break;
		case "type":
			int area;
			string[] typed = arg.Split(new char[] { ' ' }, 2);
			if (typed.Length > 1 && typed[0].StartsWith("#") && int.TryParse(typed[0].Substring(1), out area))
				arg = typed[1];
			else
				area = 1;
			Engine.TypeGui(arg, area);
			break;
		case "key":
			if (arg != "escape")
				return "error: only key escape";
			Engine.KeyEscape();
			break;
		case "screen":
			return Screen();
		case "quit":
			Engine.Quit();
			return null;
		default:
			return "error: unknown command " + cmd;
		}
		Engine.Run(Settle);
		return "";
	}

	// An object's path; among siblings of the same name the second and later get #2, #3, ...
	static string PathOf(Transform t)
	{
		string name = t.name;
		if (t.parent != null)
		{
			int same = 0, index = 0;
			foreach (Transform sibling in t.parent)
				if (sibling.name == t.name)
				{
					same++;
					if (sibling == t)
						index = same;
				}
			if (index > 1)
				name += "#" + index;
		}
		return t.parent == null ? name : PathOf(t.parent) + "/" + name;
	}

	static bool Tappable(GameObject go)
	{
		Collider collider = go.GetComponent<Collider>();
		if (collider == null || !collider.enabled)
			return false;
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			if (Engine.Receives(b, "OnMouseDown") || Engine.Receives(b, "OnMouseUp"))
				return true;
		return false;
	}

	static List<GameObject> TappableObjects()
	{
		List<GameObject> found = new List<GameObject>();
		foreach (Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
			if (!found.Contains(c.gameObject) && Tappable(c.gameObject))
				found.Add(c.gameObject);
		return found;
	}

	static GameObject FindTappable(string name)
	{
		foreach (GameObject go in TappableObjects())
			if (go.name == name || PathOf(go.transform) == name)
				return go;
		return null;
	}

	static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		List<string> screens = new List<string>();
		if (UiManager.sInstance != null)
			foreach (Transform child in UiManager.sInstance.transform)
				if (child.GetComponent<UiScreen>() != null)
					screens.Add(child.name + (child.gameObject.activeInHierarchy ? "" : " (inactive)"));
		sb.AppendLine("screens: " + string.Join(", ", screens));
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
			sb.AppendLine("text: " + PathOf(t.transform) + " = \"" + t.text + "\"");
		foreach (GameObject go in TappableObjects())
			sb.AppendLine("tap: " + PathOf(go.transform));
		string[] alert = AndroidBridge.OpenAlert;
		if (alert != null)
			sb.AppendLine("alert: " + alert[0] + " - " + alert[1] + " [" + string.Join("] [", alert, 2, alert.Length - 2) + "]");
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
			if (a.isPlaying)
				sb.AppendLine("audio: " + PathOf(a.transform) + " volume " + a.volume.ToString(CultureInfo.InvariantCulture));
		if (Time.timeScale != 1)
			sb.AppendLine("time scale: " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
		foreach (string control in Engine.GuiControls)
			sb.AppendLine("gui: " + control);
		return sb.ToString().TrimEnd();
	}
}
