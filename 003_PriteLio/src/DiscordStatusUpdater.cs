/*
 * Sends presence text to the hosting web page. Each On... hook calls UpdateDiscordStatus, which
 * uses Application.ExternalCall to run the page's recv_unity_update_status function with a state
 * and a details string. The player name is stored on entering the game so that later level changes
 * can reuse it.
 */
using UnityEngine;

public class DiscordStatusUpdater : CnBehaviour
{
    public override void Start() {}

    public void UpdateDiscordStatus(string state, string details)
    {
        Application.ExternalCall("recv_unity_update_status", state, details);
    }

    public string playerName = "";

    public void OnLoginScreen()
    {
        UpdateDiscordStatus("play.example", "Logging in...");
    }

    public void OnTutorial()
    {
        UpdateDiscordStatus("play.example", "Doing tutorial...");
    }

    public void OnCharacterSelection()
    {
        UpdateDiscordStatus("play.example", "Choosing character...");
    }

    public void OnEnteredGame(int pLevel, string pName)
    {
        playerName = pName;
        UpdateDiscordStatus("play.example", $"Lv.{pLevel} {playerName}");
    }

    public void OnLevelChange(int newLevel)
    {
        // If OnEnteredGame has not run, playerName is empty and the details read like "Lv.12 ".
        UpdateDiscordStatus("play.example", $"Lv.{newLevel} {playerName}");
    }
    
}
