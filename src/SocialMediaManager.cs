/*
 * Shares a game-end score to Facebook and Twitter on Android, and tracks each network's login as a
 * small state machine held in static properties. The public entry points store what is waiting to
 * be posted (score, message, image or popup) and start a login when one is needed. Plugin events
 * move the state forward. Update checks the states every frame, asking for publish permissions or
 * posting, or showing the held popup once login is done. OnEnable loads settings, starts both
 * plugins and subscribes the handlers, and OnDisable removes the same handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SocialMediaManager : FoxBase
{
	private static SocialMediaManager _Current;

	/// <summary>
	/// The first access finds the object through GetObject and caches it in _Current, and later
	/// accesses return the cached instance while it is non-null.
	/// </summary>
	public static SocialMediaManager Current
	{
		get
		{
			if (_Current == null)
			{
				_Current = GetObject<SocialMediaManager>();
			}

			return _Current;
		}
	}

	public SocialMediaSettings Settings;

	#region Facebook Sh*t

	public string FacebookAppID = "YOUR_FACEBOOK_APP_ID";

	[Serializable]
	private enum FacebookLoginState
	{
		NotLoggedIn,
		GettingReadPermissions,
		HasReadPermissions,
		GettingWritePermissions,
		FullyLoggedIn,
		LoggedOut,
		LoginFailed
	}

	/// <summary>
	/// The score that waits for a full Facebook login; Update posts it only while it is above zero,
	/// and posting or a completed dialog sets it to -1, so the same score is not posted again on
	/// the next frame.
	/// </summary>
	private static int PendingFacebookScore
	{
		get;
		set;
	}

	#endregion

	#region Twitter Sh*t

	public string TwitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
	public string TwitterSecretKey = "YOUR_TWITTER_CONSUMER_SECRET";

	private static string PendingTwitterMessage
	{
		get;
		set;
	}

	/// <summary>
	/// A popup held back until Twitter login succeeds; Update shows it and then clears it.
	/// </summary>
	private static PopupBase PendingTwitterDialog
	{
		get;
		set;
	}

	private static Texture2D PendingTwitterImage
	{
		get;
		set;
	}

	private static bool TweetSheetSupported
	{
		get;
		set;
	}


	private enum TwitterLoginState
	{
		NotLoggedIn,
		LoggingIn,
		LoggedIn,
		LoggedOut,
		LoginFailed,
		ShowingDialog
	}

	#endregion

	#region Awakes & Quits

	private void OnEnable()
	{
		// Replaces the assigned settings object with whatever Load returns for it, before anything
		// reads messages or links from it.
		Settings = Settings.Load(Settings);

		#region Facebook Sh*t

		// Each enable starts over as not logged in, because the state lives in static properties
		// that outlast this instance.
		FacebookState = FacebookLoginState.NotLoggedIn;
		
		FacebookAndroid.init();

		// Every subscription here has a matching removal in OnDisable, so disabling and enabling
		// again does not make a handler run twice.
		FacebookManager.sessionOpenedEvent += FacebookReadPermissionsGranted;
		FacebookManager.loginFailedEvent += FacebookLoginFailed;
		FacebookManager.reauthorizationSucceededEvent += FacebookWritePermissionsGranted;
		FacebookManager.reauthorizationFailedEvent += FacebookReauthorizationFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += FacebokDialogCompleted;
		FacebookManager.dialogFailedEvent += FacebookDialogFailed;

		#endregion

		#region Twitter Sh*t


		TwitterAndroidManager.loginDidSucceedEvent += TwitterLoggedIn;
		TwitterAndroidManager.loginDidFailEvent += TwitterLoginFailed;

		TwitterState = TwitterLoginState.NotLoggedIn;

		TwitterAndroid.init(TwitterConsumerKey, TwitterSecretKey);

		#endregion
	}

	private void OnDisable()
	{
		#region Facebook Sh*t

		FacebookManager.sessionOpenedEvent -= FacebookReadPermissionsGranted;
		FacebookManager.loginFailedEvent -= FacebookLoginFailed;
		FacebookManager.reauthorizationSucceededEvent -= FacebookWritePermissionsGranted;
		FacebookManager.reauthorizationFailedEvent -= FacebookReauthorizationFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= FacebokDialogCompleted;
		FacebookManager.dialogFailedEvent -= FacebookDialogFailed;

		#endregion

		#region Twitter Sh*t

		TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoggedIn;
		TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;

		#endregion
	}

	#endregion

	private void Update()
	{

		switch (FacebookState)
		{
			// The state moves to GettingWritePermissions before the request is sent, so the next
			// frames do not send the request again while the plugin is still working.
			case FacebookLoginState.HasReadPermissions:

				FacebookState = FacebookLoginState.GettingWritePermissions;

				FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions", "publish_stream" },
				FacebookSessionDefaultAudience.Friends);

				break;

			case FacebookLoginState.FullyLoggedIn:
				// ExecutePostToFacebook sets the pending score to -1, so this branch posts once
				// per score and then stays idle in FullyLoggedIn.
				if (PendingFacebookScore > 0)
				{
					ExecutePostToFacebook(PendingFacebookScore);
				}
				break;
		}

		switch (TwitterState)
		{
			case TwitterLoginState.LoggedIn:

				// Waits 0.8 s of real time after the login event: with a login at 10.0 s, the
				// popup opens on the first frame after 10.8 s, and a paused time scale does not
				// delay it.
				if (PendingTwitterDialog != null && TimeSinceTwitterLogin > 0.8f)
				{
					PendingTwitterDialog.Show(ExecutePostToTwitter);
					PendingTwitterDialog = null;
				}
				break;

		}

	}

	#region Public API

	/// <summary>
	/// Builds the message and stores the image. If Twitter has no login yet, it holds the popup for
	/// Update to show after login; otherwise it shows the popup at once, with ExecutePostToTwitter
	/// as the action. It returns the message so the caller can display it.
	/// </summary>
	public static string InitTwitterPost(Texture2D image, int score)
	{
		PendingTwitterMessage = Current.Settings.GetMessage(SocialMediaNetwork.Twitter, GameManager.LastGameStatus, score);
		PendingTwitterImage = image;

		var dialog = MenuManager.GetMenuByType<PopupBase>(MenuType.PopupTwitter);

		if (!TwitterAndroid.isLoggedIn())
		{
			TwitterState = TwitterLoginState.LoggingIn;
			PendingTwitterDialog = dialog;

			TwitterAndroid.showLoginDialog();
		}
		else
		{
			dialog.Show(Current.ExecutePostToTwitter);
		}

		return PendingTwitterMessage;
	}

	private void ExecutePostToTwitter()
	{
		// PendingTwitterImage must be set at this point, because it is encoded to PNG as part of
		// the same call, and the pending fields are cleared only after a successful post call.
		if (TwitterAndroid.isLoggedIn())
		{
			TwitterAndroid.postUpdateWithImage(PendingTwitterMessage, PendingTwitterImage.EncodeToPNG());
		
			PendingTwitterMessage = null;
			PendingTwitterDialog = null;
			PendingTwitterImage = null;
		}
		else
		{
			GameManager.LogError("Twitter posting failed: user not logged in");
		}
	}

	/// <summary>
	/// There are three paths: post at once with publish rights; use an open session to check
	/// permissions; or start a fresh read login. The last two keep the score for Update to post
	/// later.
	/// </summary>
	public static void PostToFacebook(int score)
	{
		if (HasWritePermissions)
		{
			Current.ExecutePostToFacebook(score);
		}
		else if (FacebookAndroid.isSessionValid() && !HasWritePermissions)
		{
			PendingFacebookScore = score;
			// This calls the read-granted handler by hand, which may jump straight to
			// FullyLoggedIn if publish_actions is already granted; otherwise Update asks for
			// publish permissions on the next frame.
			Current.FacebookReadPermissionsGranted();
		}
		else
		{
			PendingFacebookScore = score;
			FacebookState = FacebookLoginState.GettingReadPermissions;
			// sessionOpenedEvent then calls FacebookReadPermissionsGranted, which moves the flow
			// on.
			FacebookAndroid.loginWithReadPermissions(new string[] { "user_games_activity", "email" });
		}
	}

	#endregion

	#region Post method

	private void ExecutePostToFacebook(int score)
	{
		string message = Current.Settings.GetMessage(SocialMediaNetwork.Facebook, GameManager.LastGameStatus, score);

		// Cleared before the dialog opens, so Update in FullyLoggedIn does not open the dialog
		// again on the next frame.
		PendingFacebookScore = -1;

		Dictionary<string, string> parameters = new Dictionary<string, string>
		{
			{"link", Settings.FacebookLinkURL},
			{"name", Settings.FacebookLinkText},
			{"picture", Settings.FacebookThumbURL},
			{"caption", message}
		};

		FacebookAndroid.showDialog("stream.publish", parameters);
	}

	#endregion

	#region Facebook stuff

	private static bool HasWritePermissions
	{
		get 
		{ 
			return FacebookState == FacebookLoginState.FullyLoggedIn; 
		}
	}

	private static FacebookLoginState FacebookState
	{
		get;
		set;
	}

	/// <summary>
	/// Sets HasReadPermissions, then upgrades to FullyLoggedIn if the session already holds
	/// publish_actions, which skips the reauthorization step in Update.
	/// </summary>
	void FacebookReadPermissionsGranted()
	{
		FacebookState = FacebookLoginState.HasReadPermissions;

		var grantedPermissions = FacebookAndroid.getSessionPermissions();

		foreach (var perm in grantedPermissions)
		{
			if (perm.ToString() == "publish_actions")
			{
				FacebookState = FacebookLoginState.FullyLoggedIn;
				break;
			}
		}
	}

	/// <summary>
	/// Only logs, and the state and pending score stay as they were; a later PostToFacebook call
	/// goes through the three paths again.
	/// </summary>
	void FacebookLoginFailed(string error)
	{
		GameManager.LogError("Facebook login failed: " + error);
	}


	/// <summary>
	/// Update sees this state on the next frame and posts any pending score.
	/// </summary>
	void FacebookWritePermissionsGranted()
	{
		FacebookState = FacebookLoginState.FullyLoggedIn;
	}

	void FacebookReauthorizationFailedEvent(string error)
	{
		GameManager.LogError("Re-authorization failed: " + error);
	}

	void FacebokDialogCompleted(string url)
	{
		PendingFacebookScore = -1;
	}

	void FacebookDialogFailed(string error)
	{
		GameManager.LogError("Facebook dialog failed: " + error);
	}

	#endregion

	#region Twitter Stuff

	/// <summary>
	/// Records the login time that TimeSinceTwitterLogin measures from, which the 0.8 s delay in
	/// Update needs.
	/// </summary>
	void TwitterLoggedIn(string username)
	{
		TwitterLoginTime = Time.realtimeSinceStartup;
		TwitterState = TwitterLoginState.LoggedIn;
	}

	void TwitterLoggedIn()
	{
		TwitterLoginTime = Time.realtimeSinceStartup;
		TwitterState = TwitterLoginState.LoggedIn;
	}

	/// <summary>
	/// With the state at LoginFailed, Update never shows the held popup; it stays held until the
	/// next InitTwitterPost replaces it.
	/// </summary>
	void TwitterLoginFailed(string error)
	{
		TwitterState = TwitterLoginState.LoginFailed;
		GameManager.LogError("Twitter login failed: " + error);
	}

	void TweetSheetCompleted(bool success)
	{
		TwitterState = TwitterLoginState.LoggedIn;
	}

	private static TwitterLoginState TwitterState
	{
		get;
		set;
	}

	/// <summary>
	/// Real seconds since the last login event; before any login it counts from the startup value
	/// of TwitterLoginTime.
	/// </summary>
	float TimeSinceTwitterLogin
	{
		get
		{
			return Time.realtimeSinceStartup - TwitterLoginTime;
		}
	}

	float TwitterLoginTime
	{
		get;
		set;
	}

	#endregion
}
