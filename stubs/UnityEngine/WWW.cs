// Stand-in for Unity's WWW: a real HTTP GET or POST, done at once so that a run repeats exactly.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// An HTTP request through HttpWebRequest (which takes its proxy from http_proxy). It completes in
	/// the constructor, so isDone is true at once and a coroutine waiting on it resumes the next
	/// frame. error is null on success, else "CODE Reason" for an HTTP error or the failure's message.
	/// </summary>
	public class WWW
	{
		/// <summary>How long a request may take, in milliseconds.</summary>
		const int TimeoutMilliseconds = 15000;

		public WWW(string url) : this(url, (byte[])null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data)
		{
		}

		/// <summary>POSTs postData (form-encoded) when it is given, otherwise GETs.</summary>
		WWW(string url, byte[] postData)
		{
			this.url = url;
			bytes = new byte[0];
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Timeout = TimeoutMilliseconds;
				request.ReadWriteTimeout = TimeoutMilliseconds;
				if (postData != null)
				{
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					request.ContentLength = postData.Length;
					using (Stream body = request.GetRequestStream())
					{
						body.Write(postData, 0, postData.Length);
					}
				}
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					bytes = ReadAll(response);
				}
			}
			catch (WebException e)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response != null)
				{
					using (response)
					{
						error = (int)response.StatusCode + " " + response.StatusDescription;
						bytes = ReadAll(response);
					}
				}
				else
				{
					error = e.Message;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public string url { get; private set; }

		/// <summary>Always true: the request finished in the constructor.</summary>
		public bool isDone
		{
			get { return true; }
		}

		/// <summary>Null on success.</summary>
		public string error { get; private set; }

		/// <summary>The response body.</summary>
		public byte[] bytes { get; private set; }

		/// <summary>The response body as UTF-8 text.</summary>
		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>A silent clip named after the URL (audio can't be decoded here), or null after an error.</summary>
		public AudioClip audioClip
		{
			get { return error == null ? new AudioClip { name = url } : null; }
		}

		static byte[] ReadAll(WebResponse response)
		{
			using (Stream stream = response.GetResponseStream())
			using (MemoryStream buffer = new MemoryStream())
			{
				stream.CopyTo(buffer);
				return buffer.ToArray();
			}
		}
	}
}
