/*
 * Wraps IRCClient for one Twitch channel. On connect it requests the tags, membership and commands
 * capabilities and joins the channel. It raises OnReady when the server's user state for that
 * channel first arrives, and it turns chat lines starting with '!' into commands. Chat from other
 * channels is dropped. Listeners run on Unity's main thread because IRCClient queues its events
 * there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TwitchBot {
    public class MessageEvent : UnityEvent<User, string> {
    }

    public class CommandEvent : UnityEvent<User, string, List<string>> { }

    // The chat server's host and port are settings, so that a run can point the bot elsewhere.
    public const string ChatServerHostPref = "chatServerHost";
    public const string ChatServerPortPref = "chatServerPort";

    public UnityEvent OnReady = new UnityEvent();
    public CommandEvent OnCommand = new CommandEvent(); // user, command, args
    public MessageEvent OnMessage = new MessageEvent();
    public UnityEvent OnDisconnected = new UnityEvent();
    public UnityEvent OnAuthenticationFailed = new UnityEvent();

    public User user { get; internal set; }
    private IRCClient irc;
    private string channel;

    // command to function
    public Dictionary<string, Action<User, List<string>>> commands = new Dictionary<string, Action<User, List<string>>>();

    public TwitchBot(string username, string oauth, string channel) {
        // Host and port come from PlayerPrefs, with defaults when unset.
        this.irc = new IRCClient(PlayerPrefs.GetString(ChatServerHostPref, "irc.twitch.tv"), PlayerPrefs.GetInt(ChatServerPortPref, 6667), username, oauth);
        this.channel = channel;

        // Captured by the listeners below and reset on each connect and disconnect, so OnReady
        // fires once per connection even if several USERSTATE lines arrive.
        bool onReadySent = false;
        irc.OnConnected.AddListener(() => {
            onReadySent = false;
            Debug.LogWarning("You are connected");

            // Without tags, IRCClient's tagged PRIVMSG and USERSTATE branches never match, so
            // OnReady would never fire.
            irc.RequestCapability("twitch.tv/tags"); // essentials
            irc.RequestCapability("twitch.tv/membership"); // users join/part
            irc.RequestCapability("twitch.tv/commands"); // optional

            irc.Join(channel);
        });

        irc.OnUserStateReceived.AddListener((u, chan) => {
            if (channel == chan) {
                // The bot's own user is refreshed on every USERSTATE for this channel.
                user = u;
                if (!onReadySent) {
                    onReadySent = true;
                    OnReady.Invoke();
                }
            }
        });

        irc.OnMessage.AddListener(HandleMessage);

        irc.OnDisconnected.AddListener(() => {
            onReadySent = false;
            OnDisconnected.Invoke();
        });

        irc.OnAuthenticationFailed.AddListener(() => {
            OnAuthenticationFailed.Invoke();
        });
    }

    public IRCClient.ConnectionState ConnectionState { get { return irc.connectionState; } }


    private void HandleMessage(string channel, User user, string message) {
        if (channel != this.channel)
            return;

        if (!message.StartsWith("!")) {
            OnMessage.Invoke(user, message);
            return;
        }

        // "!Help me now" gives command "help" and args ["me", "now"].
        var args = new List<string>(message.Split(' '));
        string command = args[0].Substring(1).ToLower();
        args.RemoveAt(0); // remove command

        // OnCommand fires for every command, registered or not, before the registered handler
        // runs.
        OnCommand.Invoke(user, command, args);
        if (commands.ContainsKey(command)) {
            commands[command].Invoke(user, args);
        }
    }

    public void Connect() {
        // Failures are logged, not rethrown, so callers such as the reconnect listener keep
        // running.
        try {
            irc.Connect();
        } catch (System.Exception e) {
            Debug.LogError("Unable to connect " + e);
        }
    }

    public void Disconnect() {
        try {
            irc.Disconnect();
        } catch (System.Exception) {
            Debug.LogError("Unable to Disconnect");
        }
    }

    public void Say(string message) {
        // Messages are dropped with a warning unless the connection is fully established.
        if (irc.connectionState != IRCClient.ConnectionState.CONNECTED) {
            Debug.LogWarning("Unable to send message");
            return;
        }
        irc.SendMessage(channel, message);
    }
}
