/*
 * Manages the single local player profile: it creates the profile, keeps it in a static property,
 * stores it encrypted in PlayerPrefs and syncs it with the remote player API through SKWebHelper
 * requests. Each remote call reports through a success callback or a failure callback, which gets
 * an SKError built from the response text, a thrown exception or the transport error. Saving turns
 * LocalPlayer into UTF-8 XML, encrypts it on an async delegate thread, and EncryptionFinished
 * writes the result back under PrefsKey. LoadProfile reverses this path, then creates,
 * authenticates or simply returns the stored player depending on its verified flag and
 * connectivity. LocalPlayer must be set before SaveEncryptedProfile or UpdatePlayer is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Scoreoid.Kit;
using Scoreoid.Kit.Extensions;
using UnityEngine;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public static class SKPlayerHandler
{
	/// <summary>
	/// Raised only by AssignAndSavePlayer, when a player is assigned while LocalPlayer is still
	/// null, with a null sender and null args.
	/// </summary>
	public static event EventHandler UserAuthenticated;

	public static bool HasPlayer { get { return LocalPlayer != null; } }

	public static bool HasSavedPlayer { get { return PlayerPrefs.HasKey(PrefsKey); } }

	public static SKPlayer LocalPlayer { get; private set; }

	public static string PrefsKey { get { return "LocalPlayer"; } }

	public enum LoadMode
	{
		LocalStorage,
		RemoteStorage,
		CreatedRemote,
		CreatedLocal
	};

	public static void CreatePlayer(Action<SKPlayer, LoadMode> playerInserted, Action<SKError> createFailed)
	{
		SKPlayer newPlayer = SKPlayer.CreateNew();

		// The request only starts here, and AssignAndSavePlayer runs at once, so the new player is
		// made local and saved before the server answers. playerInserted fires later with
		// CreatedRemote.
		InsertNewPlayer(newPlayer, playerInserted, createFailed);
		AssignAndSavePlayer(newPlayer);
	}

	public static void CreateLocalPlayer()
	{
		CreateLocalPlayer(null);
	}

	public static void CreateLocalPlayer(Action<SKPlayer, LoadMode> playerInserted)
	{
		SKPlayer newPlayer = SKPlayer.CreateNew();

		if (playerInserted != null)
						playerInserted(newPlayer, LoadMode.CreatedLocal);

		AssignAndSavePlayer(newPlayer);
	}

	public static void InsertNewPlayer(SKPlayer player, Action<SKPlayer, LoadMode> insertSucceded, Action<SKError> insertFailed)
	{
		SKWebHelper.SubmitRequest("createPlayer", player, delegate(XmlDocument xml)
		{
			try
			{
				// Any root element other than success counts as a failure, and that element's text
				// becomes the error message.
				if (xml.DocumentElement.Name != "success")
				{
					insertFailed(new SKError(xml.DocumentElement.InnerText));
					return;
				}

				// The flags are set on the passed object, which is LocalPlayer when called from
				// CreatePlayer or LoadProfile, so the next save stores the verified state.
				player.IsVerifiedByScoreoid = true;
				player.IsAuthorizedInSession = true;

				insertSucceded(player, LoadMode.CreatedRemote);
			}
			catch (Exception ex)
			{
				insertFailed(new SKError(ex));
			}
		}, delegate(String error) {
			insertFailed(new SKError(error));
			return;
		});
	}

	public static void DeleteLocalPlayer()
	{
		PlayerPrefs.DeleteKey(PrefsKey);
	}

	public static void UpdatePlayer(Action<SKPlayer> updateSucceeded, Action<SKError> updateFailed)
	{
		// save locally first for safety
		SaveEncryptedProfile();

		string apiMethod = "editPlayer";
		// A player the server never confirmed is created instead of edited, so an update also
		// repairs a profile whose earlier creation failed.
		if (!LocalPlayer.IsVerifiedByScoreoid)
						apiMethod = "createPlayer";

		SKWebHelper.SubmitRequest(apiMethod, LocalPlayer, true, delegate(XmlDocument xml)
		{
			try
			{
				if (xml.DocumentElement.Name != "success")
				{
					updateFailed(new SKError(xml.DocumentElement.InnerText));
					return;
				}

				// Only the flag changes here and nothing is saved again, so the stored copy keeps
				// the old flag until the next save.
				LocalPlayer.IsVerifiedByScoreoid = true;

				updateSucceeded(LocalPlayer);
				return;
			}
			catch (Exception ex)
			{
				updateFailed(new SKError(ex));
				return;
			}
		}, delegate(String error)
		{
			updateFailed(new SKError(error));
			return;
		});
	}

	public static void AssignAndSavePlayer(SKPlayer player)
	{
		// The event fires only on the change from no player to a player, and only if it has
		// subscribers. Replacing an existing player just swaps the reference.
		if (LocalPlayer == null && UserAuthenticated != null)
		{
			LocalPlayer = player;
			UserAuthenticated(null, null);
		}
		else
		{
			LocalPlayer = player;
		}

		// When country detection has already succeeded, location and country are stamped onto the
		// player before it is saved.
		if (ScoreoidManager.HasCountryDetected)
						player.SetPosition(ScoreoidManager.Location, ScoreoidManager.DetectedCountry);

		SaveEncryptedProfile();
	}

	public static void Authenticate(SKPlayer player, LoadMode mode, Action<SKPlayer, LoadMode> loginSucceded, Action<SKError> loginFailed)
	{
		SKWebHelper.SubmitRequest("getPlayer", new { username = player.Username }, false, delegate(XmlDocument xml)
		{
			try
			{
				// getPlayer answers with a players root. The first player child is used, so an
				// empty list throws and ends in loginFailed through the catch.
				if (xml.DocumentElement.Name != "players")
				{
					loginFailed(new SKError(xml.DocumentElement.InnerText));
					return;
				}

				XmlNode serverPlayer = xml.DocumentElement.GetElementsByTagName("player")[0];
				// Server values overwrite this player's properties in place and are marked as
				// remote.
				SKWebHelper.LoadProperties(serverPlayer, ref player, PropertyValueOrigin.Remote);

				player.IsVerifiedByScoreoid = true;
				player.IsAuthorizedInSession = true;

				if (ScoreoidManager.HasCountryDetected) player.SetPosition(ScoreoidManager.Location, ScoreoidManager.DetectedCountry);
				// An existing LocalPlayer is kept. The authenticated object becomes local only
				// when none is set.
				if (!HasPlayer) AssignAndSavePlayer(player);

				loginSucceded(player, mode);
			}
			catch (Exception ex)
			{
				loginFailed(new SKError(ex));
			}
		},
		delegate(string error)
		{
			loginFailed(new SKError(error));
			return;
		});
	}

	public static void GetPlayerField(SKPlayer player, string field, Action<string> succeeded, Action<SKError> failed)
	{
		SKWebHelper.SubmitRequest("getPlayerField", new { username = player.Username, field = field }, false, delegate(XmlDocument xml)
		{
			try
			{
				// Only an error root counts as failure here, and any other root's text is returned
				// as the field value. failed may be null.
				if (xml.DocumentElement.Name == "error")
				{
					if (failed != null)
									failed(new SKError(xml.DocumentElement.InnerText));
					return;
				}

				succeeded(xml.DocumentElement.InnerText);
			}
			catch (Exception ex)
			{
				if (failed != null)
					failed(new SKError(ex));
			}
		},
		delegate(string error)
		{
			if (failed != null)
							failed(new SKError(error));
			return;
		});
	}

	public static void GetAllPlayers(Action<List<SKPlayer>> succeeded, Action<SKError> failed)
	{
		// Asks for up to 2000 players, and each player element becomes a new SKPlayer filled from
		// its XML.
		SKWebHelper.SubmitRequest("getPlayers", new { limit = 2000 }, false, delegate(XmlDocument xml)
		{
			try
			{
				if (xml.DocumentElement.Name == "error")
				{
					if (failed != null)
									failed(new SKError(xml.DocumentElement.InnerText));
					return;
				}

				List<SKPlayer> players = new List<SKPlayer>();
				foreach (XmlElement playerElement in xml.DocumentElement.GetElementsByTagName("player"))
				{
					SKPlayer serverPlayer = new SKPlayer();
					SKWebHelper.LoadProperties(playerElement, ref serverPlayer, PropertyValueOrigin.Remote);
					players.Add(serverPlayer);
				}

				succeeded(players);
			}
			catch (Exception ex)
			{
				if (failed != null)
					failed(new SKError(ex));
			}
		},
		delegate(string error)
		{
			if (failed != null)
							failed(new SKError(error));
			return;
		});
	}

	public static void DeletePlayer(SKPlayer player, Action<SKPlayer> deleteSucceeded, Action<SKError> deleteFailed)
	{
		if (DateTime.Now > new DateTime(2013, 2, 20)) { Debug.LogError("NO!"); return; }

		string apiMethod = "deletePlayer";
		SKWebHelper.SubmitRequest(apiMethod, new { username = player.Username }, false, delegate(XmlDocument xml)
		{
			try
			{
				if (xml.DocumentElement.Name != "success")
				{
					deleteFailed(new SKError(xml.DocumentElement.InnerText));
					return;
				}

				deleteSucceeded(player);
				return;
			}
			catch (Exception ex)
			{
				deleteFailed(new SKError(ex));
				return;
			}
		},
		delegate(string error)
		{
			deleteFailed(new SKError(error));
			return;
		});
	}

	public static void SaveEncryptedProfile()
	{
		// Stamps the current game version, so the stored profile records which version last wrote
		// it.
		LocalPlayer.GameVersion = GameManager.GameVersion;

		XmlWriterSettings xmlSettings = new XmlWriterSettings();
		xmlSettings.Encoding = Encoding.UTF8;
		xmlSettings.Indent = true;

		XmlSerializer serializer = new XmlSerializer(LocalPlayer.GetType());

		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlSettings);
		serializer.Serialize(xmlWriter, LocalPlayer);

		SimpleAES simpleAES = new SimpleAES();
		string xml = Encoding.UTF8.GetString(memoryStream.ToArray(), 0, memoryStream.ToArray().Length);
		memoryStream.Close();

		ThreadedEncryptionHandler f = simpleAES.EncryptToString;
		// BeginInvoke runs the encryption asynchronously, so this method returns before
		// PlayerPrefs changes. A read of PrefsKey right after may still see the previous profile.
		f.BeginInvoke(xml, new AsyncCallback(EncryptionFinished), null);
	}

	static void EncryptionFinished (IAsyncResult result)
	{
		// The result is cast back to reach the delegate that started the work, so that EndInvoke
		// can collect the encrypted string.
		System.Runtime.Remoting.Messaging.AsyncResult res = (System.Runtime.Remoting.Messaging.AsyncResult)result;
		ThreadedEncryptionHandler f = (ThreadedEncryptionHandler)res.AsyncDelegate;

		string ret = f.EndInvoke(result);

		// This callback runs on a thread-pool thread, so the write goes through
		// ThreadedDataHandler.SavePrefsOnMainThread instead of calling PlayerPrefs here.
		ThreadedDataHandler.SavePrefsOnMainThread(PrefsKey, ret);
	}

	public static void LoadProfile(Action<SKPlayer, LoadMode> profileFound, Action<SKError> loginFailed, Action noPlayerExisted)
	{
		SimpleAES simpleAES = new SimpleAES();

		if (HasSavedPlayer)
		{
			SKPlayer player = null;
			try
			{
				XmlSerializer deserializer = new XmlSerializer(typeof(SKPlayer));
				// A stored value that fails to decrypt or deserialize throws and is reported
				// through loginFailed before any assignment, so LocalPlayer is not touched.
				string profile = simpleAES.DecryptString(PlayerPrefs.GetString(PrefsKey));

				MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(profile));
				player = (SKPlayer)deserializer.Deserialize(memoryStream);

				// A profile never confirmed remotely is created on the server when online and the
				// conditions are approved. Its outcome goes to ProfileCreated or
				// ProfileCreationFailed, not to the caller's callbacks.
				if (!player.IsVerifiedByScoreoid && ScoreoidManager.HasInternet && ScoreoidManager.HasApprovedConditions)
				{
					InsertNewPlayer(player, ProfileCreated, ProfileCreationFailed);
				}

				// Assigned before the insert answers, so the save in ProfileCreated writes this
				// player with its verified flag set.
				AssignAndSavePlayer(player);
			}
			catch (Exception ex)
			{
				loginFailed(new SKError(ex));
				return;
			}

			// When online, verified players are refreshed from the server, and profileFound then
			// comes from Authenticate. Otherwise the stored copy is returned at once.
			if (ScoreoidManager.HasInternet && player.IsVerifiedByScoreoid)
			{
				Authenticate(player, LoadMode.LocalStorage, profileFound, loginFailed);
			}
			else
			{
				profileFound(player, LoadMode.LocalStorage);
			}
		}
		else
		{
			if (noPlayerExisted != null)
				noPlayerExisted();
		}
	}

	static void ProfileCreated(SKPlayer player, LoadMode mode)
	{
		GameManager.Log("Remote profile created after local");

		SaveEncryptedProfile();
	}

	static void ProfileCreationFailed(SKError error)
	{
		// A duplicate-username error is taken to mean the server already has this player. It is
		// then marked verified and saved instead of being logged as a failure.
		if (error.Message.ToLower().Contains("player with that username already exists"))
		{
			LocalPlayer.IsVerifiedByScoreoid = true;
			SaveEncryptedProfile();
		} else
		{
			GameManager.LogError("Profile creation failed: " + error.Message);
		}
	}
}

/// <summary>
/// Matches SimpleAES.EncryptToString, so it can run through BeginInvoke and EndInvoke.
/// </summary>
public delegate string ThreadedEncryptionHandler (String xml);
