using System.IO;
using System.Linq;
using UnityEngine;

// Test helpers: a fresh game on its own save folder, and reading the host's screen.
static class Run
{
    public static string Boot(string scene = "TitleScene", RuntimePlatform platform = RuntimePlatform.Android, bool offline = false, string data = null)
    {
        data = data ?? Directory.CreateTempSubdirectory("game-test").FullName;
        GameHost.Boot(scene, platform, offline, data);
        return data;
    }

    public static string Screen() { return string.Join("\n", GameHost.Screen()); }

    public static bool Printed(string part) { return Engine.Output.Any(l => l.Contains(part)); }
}
