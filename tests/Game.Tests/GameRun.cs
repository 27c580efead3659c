using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text;
using UnityEngine;

/// <summary>
/// One start of the game on the real layouts, from its own data folder, driven by the start's
/// commands. Disposing quits it, as closing the player would.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly string DataFolder;
	public readonly List<string> Log = new List<string>();

	public GameRun(string dataFolder = null, string fbAccount = null, string parseData = null)
	{
		DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("game-test").FullName;
		Environment.SetEnvironmentVariable("FB_ACCOUNT", fbAccount);
		Environment.SetEnvironmentVariable("PARSE_DATA", parseData);
		Engine.Log += OnLog;
		Engine.Boot(Commands.FindAssets(), DataFolder);
		Engine.Frame();
	}

	/// <summary>The Parse stand-in's default starting data, its comment lines left out.</summary>
	public static JsonObject Catalogue()
	{
		string catalogue = string.Join("\n", File.ReadAllLines(Path.Combine(Commands.FindAssets(), "..", "stubs", "Plugins", "parse-data.json")).Where(line => !line.TrimStart().StartsWith("//")));
		return JsonNode.Parse(catalogue).AsObject();
	}

	void OnLog(string line)
	{
		lock (Log)
			Log.Add(line);
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		StringBuilder printed = new StringBuilder();
		foreach (string command in commands)
		{
			string output = Commands.Execute(command);
			if (!string.IsNullOrEmpty(output))
				printed.AppendLine(output);
			if (output != null && output.StartsWith("error:"))
				throw new InvalidOperationException(command + ": " + output);
		}
		return printed.ToString();
	}

	public string Screen()
	{
		return Do("screen");
	}

	/// <summary>From the logo to the home screen: on a first launch declines the upsell, then taps the title.</summary>
	public GameRun ToHome(bool firstLaunch = true)
	{
		Do("wait 8");
		if (firstLaunch)
			Do("tap btn_no", "wait 1");
		Do("tap title", "wait 3");
		return this;
	}

	public void Dispose()
	{
		Engine.Quit();
		Engine.Log -= OnLog;
	}
}
