/*
 * Tool that fills a Scoreoid leaderboard with test data through three GUI buttons. Player names
 * come from a comma-separated string and countries from a newline-separated one; each inserted
 * player is kept in the settings, which load at Start and save on quit, and adding scores posts
 * one random score per stored player and country. Deleting first fetches all players; the callback
 * only stores the list, and the next Update starts the deletion coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Scoreoid.Kit;

public class PopulateDatabase : FoxBase {

	public string Names;
	public string CountriesRaw;
	public FillupPlayerSettings Settings;
	public ScoreoidSettings ScoreoidSettings;
	public MinMaxValue ScoreInterval;
	
	void Start ( ) {
		Countries = new List< string >( CountriesRaw.Split( new char[ ]{ '\n' } ) );
		
		SKWebHelper.Init( ScoreoidSettings );
		// Returns the saved file's contents if one exists, otherwise the inspector-assigned
		// settings themselves.
		Settings = Settings.Load( Settings );	
	}
	
	List< string > Countries { get; set; }
	
	List< SKPlayer > PendingPlayers { get; set; }
	
	void Update ( ) {
		if( PendingPlayers != null ) {
			// Clearing the list after starting the coroutine makes each fetched list delete only
			// once.
			StartCoroutine( DeletePlayersAsync( PendingPlayers ) );
			PendingPlayers = null;
		}
	}

	void OnGUI ( ) {
		if( GUILayout.Button( "Add default players" ) ) {
			// game progress
			Settings.Players = new List<SKPlayer>( );
			StartCoroutine( CreatePlayers( ) );			
		}
		
		if( GUILayout.Button( "Delete all players" ) ) {
			SKPlayerHandler.GetAllPlayers( PlayersLoaded, Failed );
		}
		
		if( GUILayout.Button( "Add scores" ) ) {
			StartCoroutine( InsertResults( ) );
		}
	}
	
	IEnumerator CreatePlayers ( ) {
		
		var names = Names.Split(new char[]{','});
		foreach(var rawName in names) {
			var name = Regex.Replace( rawName, @"\r\n?|\n", string.Empty );
			var player = SKPlayer.CreateNew( name );
				SKPlayerHandler.InsertNewPlayer( player, PlayerInserted, Failed );
			// Waits 3 seconds between inserts, spacing the requests; names have line breaks
			// stripped first.
			yield return new WaitForSeconds( 3.0f );
		}
		
	}
	
	void PlayerReceived ( ) {		
	}
	
	void PlayerInserted ( SKPlayer player, SKPlayerHandler.LoadMode load ) {
		Settings.Players.Add( player );
		Debug.Log( "Added player: " + player.DisplayName );
	}
	
	void PlayersLoaded( List<SKPlayer> players ) {		
		PendingPlayers = players;
	}
	
	private IEnumerator DeletePlayersAsync( List<SKPlayer> players ) {
		foreach( var player in players ) {
			SKPlayerHandler.DeletePlayer( player, DeleteSucceeded, Failed );
			yield return new WaitForSeconds( 0.2f );
		}
	}
	
	IEnumerator InsertResults ( ) {
		foreach( SKPlayer player in Settings.Players ) {
			Debug.Log( "Adding scores for: " + player.DisplayName );
			
			foreach( var countryRaw in Countries ) {				
				// Rounding before multiplying keeps scores on multiples of 10: a range value of
				// 12.6 gives 130.
				var score = Mathf.RoundToInt( UnityEngine.Random.Range( ScoreInterval.MinValue, ScoreInterval.MaxValue ) ) * 10;
				
				// Entries of one character or less, such as a leftover carriage return, are
				// skipped.
				if( countryRaw.Length <= 1 ) {
					Debug.LogWarning( "Skipping: " + countryRaw );
					continue;
				}
				
				var country = Regex.Replace( countryRaw, @"\r\n?|\n", string.Empty );
				var localScore = SKScore.Create( player.Username, score, country );
				
				localScore.Submit( ScorePostingSucceded, Failed );
				yield return new WaitForSeconds( 0.3f );
			}
		}
	}
	
	void DeleteSucceeded ( SKPlayer player ) {
		Debug.Log( "Deleted: " + player.DisplayName );
		
	}
		
	void ScorePostingSucceded( SKScore score ) {}
	
	void Failed ( SKError error ) {
		Debug.LogError( error.Message + "\"" + error.StackTrace );
	}
	
	void OnApplicationQuit( ) {
		Settings.Save( );
	}
}

[Serializable]
public class FillupPlayerSettings : SettingsBase {
	
	public List< SKPlayer > Players;
}
