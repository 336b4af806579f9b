// Stand-in for Unity's WWWForm: form fields sent URL-encoded in a POST body.
using System;
using System.Text;

namespace UnityEngine
{
	/// <summary>Fields for a POST request, as application/x-www-form-urlencoded.</summary>
	public class WWWForm
	{
		StringBuilder Body = new StringBuilder();

		public WWWForm()
		{
		}

		public void AddField(string fieldName, string value)
		{
			if (Body.Length > 0)
			{
				Body.Append('&');
			}
			Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
		}

		/// <summary>The encoded body.</summary>
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(Body.ToString()); }
		}
	}
}
