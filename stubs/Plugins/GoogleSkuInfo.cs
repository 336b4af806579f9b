// SKELETON (generated; to be replaced): stand-in for a plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoogleSkuInfo
{
	public string price;
	public string productId;
}
