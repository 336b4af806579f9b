// SKELETON (generated; to be replaced): stand-in for a plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TwitterAndroid
{
	public static void init(string consumerKey, string consumerSecret) { throw new NotImplementedException(); }
	public static bool isLoggedIn() { throw new NotImplementedException(); }
	public static void postUpdateWithImage(string update, byte[] image) { throw new NotImplementedException(); }
	public static void showLoginDialog() { throw new NotImplementedException(); }
}
