// Stand-in for Unity's MissingReferenceException: thrown when a destroyed object is used.
using System;

namespace UnityEngine
{
	/// <summary>Thrown when a destroyed engine object is used.</summary>
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message)
		{
		}
	}
}
