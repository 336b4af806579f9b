// SKELETON (generated; to be replaced): stand-in for a plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}
