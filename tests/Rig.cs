/*
 * Builds a separate environment for each test: a new persistent-data folder, a reset engine with a
 * fixed random seed, a local chat server and web service on free ports, and the console captured
 * as the screen. Viewer connects extra chat clients and collects their incoming lines on a
 * background thread. Tests run one at a time because the rig changes process-wide state: an
 * environment variable, the default web proxy, player prefs and Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine, settings folder, screen and stand-in chat server (and web service) for one test.</summary>
public sealed class Rig : IDisposable
{
    public readonly ChatServer Chat;
    public readonly WebService Web;
    readonly StringWriter screen = new StringWriter();
    readonly TextWriter screenWriter;
    readonly TextWriter console = Console.Out;
    readonly List<Viewer> viewers = new List<Viewer>();

    public Rig(string[] tokens = null, string[] mods = null, string[] subs = null, string advertisement = "", string images = null)
    {
        // A new temp folder for each rig keeps highscores and other saved files from earlier tests
        // out of view.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid()));
        Engine.Reset();
        // The fixed seed makes the game's random choices repeat from run to run.
        UnityEngine.Random.InitState(7);
        // Port 0 lets the server choose a free port, which is read back from Chat.Port.
        Chat = new ChatServer(0, tokens ?? new string[0], mods ?? new string[0], subs ?? new string[0]);
        Chat.Start();
        Web = new WebService(0, new Dictionary<string, string> { { "example_channel", advertisement } }, images);
        Web.Start();
        // Web requests go through the web service as a proxy, so advertisement and image fetches
        // reach it.
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Web.Port);
        PlayerPrefs.SetString(TwitchBot.ChatServerHostPref, "127.0.0.1");
        PlayerPrefs.SetInt(TwitchBot.ChatServerPortPref, Chat.Port);
        // Game code and reader threads may write the console at the same time; Screen locks the
        // same wrapper to read the text as one piece.
        screenWriter = TextWriter.Synchronized(screen);
        Console.SetOut(screenWriter);
    }

    public string Screen { get { lock (screenWriter) return screen.ToString(); } }

    public Viewer Viewer(string nick)
    {
        var viewer = new Viewer(Chat.Port, nick);
        viewers.Add(viewer);
        return viewer;
    }

    /// <summary>Starts the game from the start screen as the example does, with these extra arguments.</summary>
    public GameManager StartGame(params string[] args)
    {
        Program.Start(new[] { "--chat", "127.0.0.1:" + Chat.Port }.Concat(args).ToArray());
        // One frame lets the scene start so that the GameManager can be found.
        Engine.Frame();
        return UnityEngine.Object.FindObjectOfType<GameManager>();
    }

    /// <summary>Runs frames until done (asked every tenth frame); sleepMs lets the chat's lines arrive.</summary>
    public bool Until(Func<bool> done, int frames = 6000, int sleepMs = 1)
    {
        int frame = 0;
        // done is asked only on every tenth frame, and once more after the frames run out: with
        // frames=100 it is asked at frames 0, 10, …, 90 and then at the end.
        return Engine.RunUntil(() => frame++ % 10 == 0 && done(), frames, sleepMs) || done();
    }

    public void Dispose()
    {
        // The console is restored first so that output after the test is no longer captured.
        Console.SetOut(console);
        foreach (var v in viewers) v.Dispose();
        Chat.Stop();
        Web.Stop();
        Engine.Reset();
    }
}

/// <summary>A chat viewer on the stand-in chat server, joined to #example_channel.</summary>
public sealed class Viewer : IDisposable
{
    readonly TcpClient tcp;
    readonly StreamWriter output;
    readonly List<string> lines = new List<string>();

    public Viewer(int port, string nick)
    {
        tcp = new TcpClient("127.0.0.1", port);
        output = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
        // The reader thread adds every incoming line under the lines lock; the exception thrown
        // when the socket closes ends it quietly.
        new Thread(() =>
        {
            try
            {
                var input = new StreamReader(tcp.GetStream());
                string line;
                while ((line = input.ReadLine()) != null) lock (lines) lines.Add(line);
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        // After PASS, NICK and JOIN the constructor waits up to 5 seconds for USERSTATE, so Say is
        // used only after joining.
        output.WriteLine("PASS oauth:" + nick);
        output.WriteLine("NICK " + nick);
        output.WriteLine("JOIN #example_channel");
        Assert.True(SpinWait.SpinUntil(() => Heard("USERSTATE"), 5000));
    }

    public void Say(string text) { output.WriteLine("PRIVMSG #example_channel :" + text); }

    /// <summary>
    /// Takes the same lock as the reader thread while counting lines that contain the part.
    /// </summary>
    public int Count(string part) { lock (lines) return lines.Count(l => l.Contains(part)); }

    public bool Heard(string part) { return Count(part) > 0; }

    public void Dispose() { tcp.Close(); }
}
