// Stand-in for the SocialConnector plug-in: instead of the OS share sheet it prints what the sheet would hold.
using UnityEngine;

public static class SocialConnector
{
	public static void Share (string text, string url = null, string textureUrl = null)
	{
		Engine.Print ("Share sheet: " + text + (url != null ? "\n" + url : "") + (textureUrl != null ? "\nimage: " + textureUrl : ""));
	}
}
