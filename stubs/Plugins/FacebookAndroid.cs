// Stand-in for the Facebook Android plug-in: a local sign-in that grants what is asked; dialogs are logged.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Facebook calls. Login and reauthorization grant the asked permissions on a later frame; a dialog is
/// logged with its content and reported completed.
/// </summary>
public class FacebookAndroid
{
	public static void init()
	{
		Debug.Log("Facebook: init");
	}

	public static bool isSessionValid()
	{
		return PluginCallbacks.Get<FacebookManager>().permissions != null;
	}

	public static List<object> getSessionPermissions()
	{
		List<string> granted = PluginCallbacks.Get<FacebookManager>().permissions;
		return granted == null ? new List<object>() : granted.ConvertAll(permission => (object)permission);
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		Debug.Log("Facebook: login with read permissions " + string.Join(", ", permissions));
		FacebookManager session = PluginCallbacks.Get<FacebookManager>();
		PluginCallbacks.Later(() =>
		{
			session.permissions = new List<string>(permissions);
			FacebookManager.sessionOpened();
		});
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		Debug.Log("Facebook: reauthorize with publish permissions " + string.Join(", ", permissions) + " for " + defaultAudience);
		FacebookManager session = PluginCallbacks.Get<FacebookManager>();
		PluginCallbacks.Later(() =>
		{
			if (session.permissions == null)
			{
				FacebookManager.reauthorizationFailed("no open session");
				return;
			}
			foreach (string permission in permissions)
			{
				if (!session.permissions.Contains(permission))
				{
					session.permissions.Add(permission);
				}
			}
			FacebookManager.reauthorizationSucceeded();
		});
	}

	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		var fields = new List<string>();
		foreach (var option in options)
		{
			fields.Add(option.Key + "=" + option.Value);
		}
		Debug.Log("Facebook dialog " + dialogType + ": {" + string.Join(", ", fields.ToArray()) + "}");
		FacebookManager session = PluginCallbacks.Get<FacebookManager>();
		PluginCallbacks.Later(() =>
		{
			if (session.permissions == null)
			{
				FacebookManager.dialogFailed("no open session");
				return;
			}
			session.posts++;
			FacebookManager.dialogCompletedWithUrl("fbconnect://success?post_id=" + session.posts);
		});
	}
}

/// <summary>
/// The Facebook events the game listens to; its component on the plug-ins' hidden object holds the session.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<string> dialogFailedEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<string> reauthorizationFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action sessionOpenedEvent;

	/// <summary>The granted permissions; null while no session is open.</summary>
	internal List<string> permissions;

	internal int posts;

	internal static void sessionOpened()
	{
		if (sessionOpenedEvent != null)
		{
			sessionOpenedEvent();
		}
	}

	internal static void reauthorizationSucceeded()
	{
		if (reauthorizationSucceededEvent != null)
		{
			reauthorizationSucceededEvent();
		}
	}

	internal static void reauthorizationFailed(string error)
	{
		if (reauthorizationFailedEvent != null)
		{
			reauthorizationFailedEvent(error);
		}
	}

	internal static void dialogCompletedWithUrl(string url)
	{
		if (dialogCompletedWithUrlEvent != null)
		{
			dialogCompletedWithUrlEvent(url);
		}
	}

	internal static void dialogFailed(string error)
	{
		if (dialogFailedEvent != null)
		{
			dialogFailedEvent(error);
		}
	}
}

/// <summary>Who sees what the app publishes.</summary>
public enum FacebookSessionDefaultAudience
{
	Friends
}
