// The console start: boots Assets/ (found from the current or the program's folder upwards)
// with the data folder GAME_DATA (default ~/.endless-runner), prints every Debug line and runs
// the commands read from standard input, one a line (see Commands.cs). End of input quits.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main()
	{
		string assets = Commands.FindAssets();
		if (assets == null)
		{
			Console.Error.WriteLine("No Assets/Scenes/scenes.json found above " + Directory.GetCurrentDirectory());
			return 1;
		}
		string data = Environment.GetEnvironmentVariable("GAME_DATA");
		if (string.IsNullOrEmpty(data))
			data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".endless-runner");
		Engine.Log += Console.WriteLine;
		Engine.Boot(assets, data);
		Engine.Frame();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string output = Commands.Execute(line);
			if (output == null)
				break;
			if (output != "")
				Console.WriteLine(output);
		}
		Engine.Quit();
		return 0;
	}
}
