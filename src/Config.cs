/*
 * Serializable game settings edited in the inspector and passed to the chat bot and the stage,
 * plus the PlayerConfig type describing one signed-up viewer. Config holds who may join, login
 * data, registration time, player cap, bottle cooldown, health multiplier and a custom command. It
 * keeps the current player list until Reset replaces it with an empty one. PlayerConfig compares
 * and hashes by Name only, so two instances with the same user name count as one in lists and
 * sets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ChatBot;

[Serializable]
public class Config
{
    public GameMode gameMode;

    public bool isViewer = true;
    public bool isMod = true;
    public bool isSub  = true;
    public bool isChannelOwnerOnly = false;
    
    [SerializeField]
    public AbstractLoginConfig botLoginConfig;

    public float RegistrationTime;

    public int MaxPlayers;

    public IList<PlayerConfig> PlayerList = new List<PlayerConfig>();

    public float BottleCoolDown = 0.5f;

    public float HealthMultiplier = 1f;

    public string CustomCommand = string.Empty;
    
    [SerializeField]
    public List<string> WhisperList;

    public Config()
    {
        botLoginConfig = new LoginData();
    }

    public void Reset()
    {
        PlayerList = new List<PlayerConfig>();
    }

    internal void SaveWhisperList()
    {
        // Joins the whisper commands with a newline after each, so ["a","b"] becomes "a", newline,
        // "b", newline. An empty list stores an empty string under the whisperCommands key.
        string commands = string.Empty;
        if (WhisperList.Count > 0)
        {
            foreach (var command in WhisperList)
            {
                commands += command + System.Environment.NewLine;
            }
        }

        PlayerPrefs.SetString("whisperCommands", commands);
    }
}

public class PlayerConfig
{
    public string Name;

    public int Beers;

    public bool isMod;

    public bool isChannelOwner;

    public User ircUser;

    public GameObject playerGO;

    public int health = 100;

	public string colorRaw = "#000000";

    public PlayerConfig(string nick, int beers)
    {
        Name = nick;
        Beers = beers;
    }

    /// <summary>
    /// Copies name, chat color and mod/owner flags from the chat user, so they stay available
    /// alongside the player.
    /// </summary>
    public PlayerConfig(User ircUser, int beers)
    {
        Name = ircUser.username;
        this.ircUser = ircUser;
		this.colorRaw = ircUser.color;
        isMod = ircUser.isMod;
        isChannelOwner = ircUser.isOwner;
        Beers = beers;
    }


    /// <summary>
    /// Equality uses Name only, consistent with GetHashCode, so List.Remove and Contains match
    /// players by user name.
    /// </summary>
    public override bool Equals(object obj)
    {
        // If parameter is null return false.
        if (obj == null || this.GetType() != obj.GetType())
        {
            return false;
        }

        // Cast the parameter to PlayerConfig.
        PlayerConfig p = obj as PlayerConfig;

        // Return true if the fields match:
        return p.Name.Equals(this.Name);
    }

    public override int GetHashCode()
    {
        return Name.GetHashCode() ;
    }
}
