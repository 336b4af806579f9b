// SKELETON (generated; to be replaced): stand-in for a plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleAES
{
	public SimpleAES() { }
	public string DecryptString(string encryptedString) { throw new NotImplementedException(); }
	public string EncryptToString(string textValue) { throw new NotImplementedException(); }
}
