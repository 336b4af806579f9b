// Stand-in for the Twitter Android plug-in: a local sign-in that always succeeds; posts are logged.
using System;
using UnityEngine;

/// <summary>
/// Twitter calls. The login dialog signs in on a later frame; a post is logged with its text and image size.
/// </summary>
public class TwitterAndroid
{
	public static void init(string consumerKey, string consumerSecret)
	{
		Debug.Log("Twitter: init");
	}

	public static bool isLoggedIn()
	{
		return PluginCallbacks.Get<TwitterAndroidManager>().username != null;
	}

	public static void showLoginDialog()
	{
		Debug.Log("Twitter: login dialog");
		TwitterAndroidManager session = PluginCallbacks.Get<TwitterAndroidManager>();
		PluginCallbacks.Later(() =>
		{
			session.username = "player";
			TwitterAndroidManager.loginDidSucceed(session.username);
		});
	}

	public static void postUpdateWithImage(string update, byte[] image)
	{
		Debug.Log("Twitter post with image " + image.Length + " bytes: " + update);
	}
}

/// <summary>
/// The Twitter events the game listens to; its component on the plug-ins' hidden object holds the signed-in user.
/// </summary>
public class TwitterAndroidManager : MonoBehaviour
{
	public static event Action<string> loginDidFailEvent;
	public static event Action<string> loginDidSucceedEvent;

	/// <summary>The signed-in user's name; null until login.</summary>
	internal string username;

	internal static void loginDidSucceed(string username)
	{
		if (loginDidSucceedEvent != null)
		{
			loginDidSucceedEvent(username);
		}
	}
}
