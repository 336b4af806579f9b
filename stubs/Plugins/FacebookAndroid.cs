// SKELETON (generated; to be replaced): stand-in for a plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookAndroid
{
	public static List<object> getSessionPermissions() { throw new NotImplementedException(); }
	public static void init() { throw new NotImplementedException(); }
	public static bool isSessionValid() { throw new NotImplementedException(); }
	public static void loginWithReadPermissions(string[] permissions) { throw new NotImplementedException(); }
	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience) { throw new NotImplementedException(); }
	public static void showDialog(string dialogType, Dictionary<string, string> options) { throw new NotImplementedException(); }
}
