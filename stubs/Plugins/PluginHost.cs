// Stands in for the hidden objects the native SDK plugins keep in the scene to receive their
// answers (the callbacks of Facebook, billing and the rest arrive on a later frame, never inside
// the call). One object "Plugins" per boot: it runs the queued answers in its Update and holds the
// sound manager. A new boot destroys every object, so a missing host means the app was started
// again: the stand-ins then drop what a quit app forgets (logins, open alerts, loaded stores).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PluginHost : MonoBehaviour
{
	static PluginHost sHost;
	static List<KeyValuePair<int, Action>> sQueue = new List<KeyValuePair<int, Action>>();

	/// <summary>
	/// Called by each stand-in before it uses its state.
	/// </summary>
	public static PluginHost Check()
	{
		if (sHost == null)
		{
			sQueue.Clear();
			GameObject go = new GameObject("Plugins");
			DontDestroyOnLoad(go);
			sHost = go.AddComponent<PluginHost>();
			go.AddComponent<SoundManager>();
			FB.Restart();
			Parse.ParseStore.Restart();
			PlayGameServices.Restart();
			AndroidBridge.Restart();
			GoogleIAB.TestPayNext(false);
		}
		return sHost;
	}

	/// <summary>
	/// Runs the action on the next frame, as a native plugin answers.
	/// </summary>
	public static void Later(Action action)
	{
		Check();
		sQueue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
	}

	void Update()
	{
		// Only what was asked in an earlier frame: an answer never comes in the frame of its call.
		List<KeyValuePair<int, Action>> now = sQueue.FindAll(a => a.Key < Time.frameCount);
		sQueue.RemoveAll(a => a.Key < Time.frameCount);
		foreach (KeyValuePair<int, Action> a in now)
		{
			try
			{
				a.Value();
			}
			catch (Exception e)
			{
				// Each answer is its own message, as the SDKs' are: one failing does not drop the rest.
				Debug.LogError(e.ToString());
			}
		}
	}

	/// <summary>
	/// The folder holding stubs/ (found from the program's folder or the current one), for the
	/// default data files.
	/// </summary>
	public static string RepoFile(string relPath)
	{
		foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, relPath);
				if (File.Exists(p))
				{
					return p;
				}
			}
		}
		return null;
	}

	public static string DataFile(string name)
	{
		Directory.CreateDirectory(Engine.DataFolder);
		return Path.Combine(Engine.DataFolder, name);
	}
}
