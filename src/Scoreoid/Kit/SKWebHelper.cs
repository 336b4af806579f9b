using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using UnityEngine;

namespace Scoreoid.Kit
{
	/// <summary>
	/// Posts requests to the leaderboard web service and reads its XML answers: the fields sent and read
	/// are the [WebProperty] properties of the objects, under their web names.
	/// </summary>
	public static class SKWebHelper
	{
		private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		private static ScoreoidSettings Settings { get; set; }

		private static RequestRunner Runner { get; set; }

		public static void Init(ScoreoidSettings settings)
		{
			Settings = settings;
		}

		/// <summary>
		/// Sends every field of the object, as for a new record.
		/// </summary>
		public static void SubmitRequest(string apiMethod, object parameters, Action<XmlDocument> succeeded, Action<string> failed)
		{
			SubmitRequest(apiMethod, parameters, false, succeeded, failed);
		}

		/// <summary>
		/// Posts the api key, the game id, the answer format and the object's fields to the method; an
		/// update leaves out the properties that are not included in updates. Without the player's
		/// approval only settings that allow it may call.
		/// </summary>
		public static void SubmitRequest(string apiMethod, object parameters, bool isUpdate, Action<XmlDocument> succeeded, Action<string> failed)
		{
			if (Settings == null)
			{
				failed("The web helper has no settings");
				return;
			}

			if (!Settings.AllowCallsWithoutPermission && !ScoreoidManager.HasApprovedConditions)
			{
				failed("The player has not approved the conditions");
				return;
			}

			WWWForm form = new WWWForm();
			form.AddField("api_key", Settings.Apikey);
			form.AddField("game_id", Settings.GameID);
			form.AddField("response", "xml");

			PropertyInfo[] properties = parameters.GetType().GetProperties();
			bool isAttributed = Array.Exists(properties, property => GetAttribute(property) != null);

			foreach (PropertyInfo property in properties)
			{
				WebPropertyAttribute attribute = GetAttribute(property);
				object value = property.GetValue(parameters, null);

				if (value == null || (isAttributed && (attribute == null || (isUpdate && !attribute.IncludeInUpdate))))
				{
					continue;
				}

				if (attribute == null)
				{
					form.AddField(property.Name, ToWebString(value));
				}
				else
				{
					form.AddField(attribute.GetName(property), attribute.HasSpecialContent ? attribute.TranslateFromLocal(value) : ToWebString(value));
				}
			}

			if (!Runner)
			{
				Runner = new GameObject("SKWebHelper").AddComponent<RequestRunner>();
			}

			Runner.StartCoroutine(Send(new WWW(Settings.ApiUrl + "/" + apiMethod, form), succeeded, failed));
		}

		/// <summary>
		/// Copies the node's fields (attributes, or child elements) into the [WebProperty] properties of
		/// the target. A property whose preferred origin is not this one only takes a value while unset.
		/// </summary>
		public static void LoadProperties<T>(XmlNode node, ref T target, PropertyValueOrigin origin)
		{
			object loaded = target;

			foreach (PropertyInfo property in loaded.GetType().GetProperties())
			{
				WebPropertyAttribute attribute = GetAttribute(property);
				if (attribute == null || !property.CanWrite)
				{
					continue;
				}

				string text = ReadField(node, attribute.GetName(property));
				if (string.IsNullOrEmpty(text) || (attribute.ValuePreference != origin && !IsUnset(property.GetValue(loaded, null))))
				{
					continue;
				}

				Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
				property.SetValue(loaded, Convert.ChangeType(text, type, CultureInfo.InvariantCulture), null);
			}

			target = (T)loaded;
		}

		private static IEnumerator Send(WWW request, Action<XmlDocument> succeeded, Action<string> failed)
		{
			yield return request;

			if (request.error != null)
			{
				failed(request.error);
				yield break;
			}

			XmlDocument xml = new XmlDocument();
			xml.XmlResolver = null;
			string parseError = null;

			try
			{
				xml.Load(new MemoryStream(request.bytes));
			}
			catch (Exception ex)
			{
				parseError = ex.Message;
			}

			if (parseError != null)
			{
				failed(parseError);
			}
			else
			{
				succeeded(xml);
			}
		}

		private static WebPropertyAttribute GetAttribute(PropertyInfo property)
		{
			return (WebPropertyAttribute)Attribute.GetCustomAttribute(property, typeof(WebPropertyAttribute));
		}

		private static string ToWebString(object value)
		{
			if (value is DateTime)
			{
				return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
			}

			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static string ReadField(XmlNode node, string name)
		{
			if (node.Attributes != null && node.Attributes[name] != null)
			{
				return node.Attributes[name].Value;
			}

			XmlElement child = node[name];
			return child != null ? child.InnerText : null;
		}

		private static bool IsUnset(object value)
		{
			if (value == null || (value as string) == string.Empty)
			{
				return true;
			}

			return value.GetType().IsValueType && value.Equals(Activator.CreateInstance(value.GetType()));
		}

		/// <summary>
		/// Runs the requests' coroutines.
		/// </summary>
		private class RequestRunner : MonoBehaviour
		{
		}
	}
}
