/*
 * Serializable connection settings for the score service: endpoint, proxy, API key and game
 * identifier.
 */
using System;

[Serializable]
public class ScoreoidSettings : SettingsBase
{
    public bool AllowCallsWithoutPermission;
    public string ApiUrl = "http://www.scoreoid.com/api";
    public string ProxyUrl = "https://203.0.113.10:443";
    public string Apikey = "YOUR_SCOREOID_API_KEY";
    public string GameID = "YOUR_SCOREOID_GAME_ID";
}
