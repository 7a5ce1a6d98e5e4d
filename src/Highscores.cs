/*
 * Keeps per-user play and win counts keyed by user name and stores them as JSON in the persistent
 * data folder. Every public method loads the file lazily on first use, and changes stay in memory
 * until Save is called. Save writes through a temp file and swaps it in, keeping the previous file
 * as a backup. Load falls back to that backup when the main file is missing or can't be read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
using System.IO;
using System;

public class Highscores
{

    public class Entry
    {
        public User user;
        public int plays;
        public int wins;
    }

    private string filename = Application.persistentDataPath + "/highscores.json";
    private string tempFilename = Application.persistentDataPath + "/highscores-temp.json";
    private string backupFilename = Application.persistentDataPath + "/highscores-backup.json";

    private Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
    private bool loaded;

    /// <summary>
    /// Unseen users get a zero entry from GetEntry, and the stored user object is refreshed with
    /// the latest one.
    /// </summary>
    public void IncrPlays(User user)
    {
        if (!loaded)
        {
            Load();
        }
        var entry = GetEntry(user);
        entry.user = user;
        entry.plays += 1;
    }

    public void IncrWins(User user)
    {
        if (!loaded)
        {
            Load();
        }
        var entry = GetEntry(user);
        entry.user = user;
        entry.wins += 1;
    }

    public Entry GetEntry(User user)
    {
        if (!loaded)
        {
            Load();
        }
        // Entries are keyed by username only.
        if (entries.ContainsKey(user.username))
        {
            return entries[user.username];
        }
        else
        {
            var entry = new Entry();
            entry.user = user;
            entry.plays = 0;
            entry.wins = 0;
            entries[user.username] = entry;
            return entry;
        }
    }

    public List<Entry> GetTop10()
    {
        if (!loaded)
        {
            Load();
        }
        // Sorted by wins only, with ties left in dictionary enumeration order; fewer than ten
        // entries returns them all.
        return entries.OrderByDescending(kp => kp.Value.wins)
            .Take(10)
            .Select(kp => kp.Value).ToList();
    }

    public void Save()
    {
        if (!loaded)
        {
            Load();
        }
        var json = JsonConvert.SerializeObject(entries);
        // Written as UTF-16, matching the encoding Load reads with.
        var bytes = Encoding.Unicode.GetBytes(json);
        if (!File.Exists(filename))
        {
            File.WriteAllBytes(filename, bytes);
        }
        else
        {
            File.WriteAllBytes(tempFilename, bytes);
            // Moves the temp file over the main file and keeps the old main file as the backup.
            File.Replace(tempFilename, filename, backupFilename);
        }
    }

    void Load()
    {
        if (loaded)
        {
            return;
        }
        // Set before reading, so a missing or unreadable file is not retried on later calls.
        loaded = true;
        if (!File.Exists(filename))
        {
            if (File.Exists(backupFilename))
                File.Copy(backupFilename, filename);
            else
                return;
        }
        var json = File.ReadAllText(filename, Encoding.Unicode);
        try
        {
            entries = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(json) ?? throw new JsonReaderException("empty file");
        }
        catch (JsonException e)
        {
            Debug.LogError("invalid json " + e);
            // An unreadable file falls back to the backup, so that the next Save keeps its scores;
            // if the backup can't be read either, the table stays empty.
            try
            {
                if (File.Exists(backupFilename))
                    entries = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(backupFilename, Encoding.Unicode)) ?? entries;
            }
            catch (JsonException) { }
        }
    }
}
