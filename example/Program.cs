/*
 * The host's part, as the engine does it for this game: registers the scenes, loads the first one,
 * presses Start on the start screen once its first frame has run, and runs frames paced to real
 * time. Example.exe [--scene _Start|Test] [--chat host:port] [--user name] [--token oauth:...]
 * [--channel #name] [--mode Normal|Tournament] [--set Control=value ...]
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Start(args);
        Engine.Run(() => false);
    }

    /// <summary>Does everything up to the frames that run the game.</summary>
    public static void Start(string[] args)
    {
        var options = new Dictionary<string, string>();
        var controls = new List<string>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--set") controls.Add(args[i + 1]);
            else options[args[i]] = args[i + 1];
        }
        Func<string, string, string> option = (name, fallback) => options.ContainsKey(name) ? options[name] : fallback;
        var chat = option("--chat", null);
        if (chat != null)
        {
            PlayerPrefs.SetString(TwitchBot.ChatServerHostPref, chat.Split(':')[0]);
            PlayerPrefs.SetInt(TwitchBot.ChatServerPortPref, int.Parse(chat.Split(':')[1]));
        }
        var mode = (GameMode)Enum.Parse(typeof(GameMode), option("--mode", "Normal"), true);
        Scenes.Register(option("--user", "example_bot"), option("--token", "oauth:YOUR_OAUTH_TOKEN"), option("--channel", "#example_channel"), mode);
        var scene = option("--scene", Constants.SCENE_MENU);
        Engine.LoadScene(scene);
        Engine.Frame();
        if (scene != Constants.SCENE_MENU) return;
        foreach (var control in controls) Set(control.Substring(0, control.IndexOf('=')), control.Substring(control.IndexOf('=') + 1));
        GameObject.Find("StartCanvas").GetComponent<StartCanvas>().OnStartPressed();
    }

    /// <summary>What a user does with a start-screen control: a slider, a dropdown or a field (\n starts a new line).</summary>
    static void Set(string name, string value)
    {
        var control = GameObject.Find(name);
        if (control == null) throw new ArgumentException("no control named " + name);
        if (control.GetComponent<Slider>() != null) control.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
        else if (control.GetComponent<Dropdown>() != null) control.GetComponent<Dropdown>().value = int.Parse(value);
        else control.GetComponent<InputField>().text = value.Replace("\\n", "\n");
    }
}
