// SKELETON (generated; to be replaced): stand-in for a plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB
{
	public static void consumeProduct(string sku) { throw new NotImplementedException(); }
	public static void init(string publicKey) { throw new NotImplementedException(); }
	public static void purchaseProduct(string sku) { throw new NotImplementedException(); }
	public static void queryInventory(string[] skus) { throw new NotImplementedException(); }
	public static void unbindService() { throw new NotImplementedException(); }
}
