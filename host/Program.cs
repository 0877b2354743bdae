// The start: a console host doing Unity's part for this game.
// dotnet run --project host -- [SCENE] [--platform Android|IPhonePlayer|Editor] [--offline] [--data DIR]
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "TitleScene", data = null;
		var platform = RuntimePlatform.Android;
		bool offline = false;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--platform":
					string p = args[++i];
					platform = p == "Editor" ? RuntimePlatform.LinuxEditor : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), p);
					break;
				case "--offline": offline = true; break;
				case "--data": data = args[++i]; break;
				default: scene = args[i]; break;
			}
		}
		GameHost.Boot(scene, platform, offline, data);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try { if (!GameHost.Execute(line)) break; }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		return 0;
	}
}
