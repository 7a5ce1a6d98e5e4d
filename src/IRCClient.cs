/*
 * Runs a line-based IRC connection to a chat server, reading on a background thread and handing
 * each recognised server line back to Unity's main thread as an event. Connect opens the TCP
 * socket, sends the PASS, NICK and USER registration lines and starts ReadThread. ReadThread
 * splits each incoming line on spaces, answers PING itself, and queues the welcome, chat,
 * user-state and login-notice cases onto UnityMainThreadDispatcher, so listeners run on the main
 * thread. connectionState is shared by both threads and moves from DISCONNECTED to CONNECTING to
 * CONNECTED. Disconnect sets it back before closing the socket.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;

public class IRCClient {
    public enum ConnectionState {
        DISCONNECTED,
        CONNECTING,
        CONNECTED
    }

    /// <summary>
    /// Listener arguments are channel, user and message text.
    /// </summary>
    public class MessageEvent : UnityEvent<string, User, string> {
    }

    /// <summary>
    /// Listener arguments are the bot's own user and the channel the state came for.
    /// </summary>
    public class UserStateReceivedEvent : UnityEvent<User, string> {
    }

    public UnityEvent OnConnected = new UnityEvent();
    public UnityEvent OnDisconnected = new UnityEvent();
    public MessageEvent OnMessage = new MessageEvent();
    public UnityEvent OnAuthenticationFailed = new UnityEvent();
    public UserStateReceivedEvent OnUserStateReceived = new UserStateReceivedEvent();


    /// <summary>
    /// Volatile because the reader thread checks it on every loop while the main thread changes it.
    /// </summary>
    public volatile ConnectionState connectionState;
    private string server;
    private int port;
    private string nickname;
    private string password;

    private TcpClient client;
    private NetworkStream socket;
    private StreamReader socketIn;
    private StreamWriter socketOut;

    private Thread readThread;

    public IRCClient(string server, int port, string nickname, string password) {
        this.server = server;
        this.port = port;

        this.nickname = nickname;
        this.password = password;

        // CONNECTED is set only when OnConnected runs on the main thread after the server's 001
        // welcome, so the state stays CONNECTING between the socket opening and that reply.
        OnConnected.AddListener(() => {
            connectionState = ConnectionState.CONNECTED;
        });
    }

    public void Connect() {
        // Connect is allowed only from DISCONNECTED; a second call while connecting or connected
        // throws.
        if (connectionState != ConnectionState.DISCONNECTED) {
            throw new System.Exception("irc client connected or connecting");
        }

        connectionState = ConnectionState.CONNECTING;

        try {
            client = new TcpClient(server, port);
        } catch {
            // An unreachable server leaves the client disconnected, so that Connect can be called again.
            connectionState = ConnectionState.DISCONNECTED;
            throw;
        }
        socket = client.GetStream();
        socketIn = new StreamReader(socket);
        socketOut = new StreamWriter(socket);

        // PASS goes first because IRC servers check the password during registration, before NICK
        // and USER complete it.
        SendRaw("PASS " + password);
        SendRaw("NICK " + nickname);
        // For nickname "bot" this sends "USER bot 0 * :bot".
        SendRaw("USER " + nickname + " 0 * :" + nickname);

        // ReadLine blocks, so reading runs on its own thread to keep the main thread free.
        readThread = new Thread(() => { ReadThread(); });
        readThread.Start();
    }

    private void ReadThread() {
        string res;
        // The loop ends either when the state becomes DISCONNECTED (checked after each line
        // arrives) or when ReadLine returns null at the end of the stream.
        while (connectionState != ConnectionState.DISCONNECTED && ((res = socketIn.ReadLine()) != null)) {
            string[] args = res.Split(' ');

            // PING is answered straight from the reader thread, echoing its token: "PING :x" gives
            // "PONG :x".
            if (args[0] == "PING") {
                SendRaw("PONG " + args[1]);
            } else if (args[1] == "001") {
                Debug.LogWarning("Connected " + res);
                UnityMainThreadDispatcher.Instance().Enqueue(() => { OnConnected.Invoke(); });
            } else if (args[0].StartsWith("@") && args[2] == "PRIVMSG") {
                // @tags :nick!nick@nick.tmi.twitch.tv PRIVMSG #channel :message
                string channel = args[3];
                // The tag block after "@" becomes a dictionary, e.g. "color=#FF0000;mod=1" gives
                // color and mod entries.
                Dictionary<string, string> details = ParseQueryString(args[0].Substring(1));
                string color = details["color"];
                // An empty color tag becomes black.
                if (color == string.Empty) color = "#000000";
                // The login lies between ':' and '!': for ":alice!alice@host", IndexOf('!') is 6,
                // so Substring(1, 5) gives "alice".
                string login = args[1].Substring(1, args[1].IndexOf('!') - 1);
                // The user counts as a moderator if user-type is mod or the badges hold the
                // broadcaster badge.
                User user = new User(int.Parse(details["user-id"]), login, details["display-name"], color,
                    details["user-type"] == "mod" || details["badges"].Contains("broadcaster"),
                    details["badges"].Contains("broadcaster"), details["subscriber"] == "1");
                // Words from index 4 on are rejoined with spaces and the leading ':' dropped:
                // ":hi" and "there" give "hi there".
                string message =
                    string.Join(" ", new List<string>(args).GetRange(4, args.Length - 4).ToArray()).Substring(1);

                UnityMainThreadDispatcher.Instance().Enqueue(() => { OnMessage.Invoke(channel, user, message); });
            } else if (args[0].StartsWith("@") && args[2] == "USERSTATE") {
                // @badges=moderator/1;color=#FF69B4;display-name=nick;emote-sets=0;mod=1 :tmi.twitch.tv USERSTATE #channel
                string channel = args[3];
                Dictionary<string, string> details = ParseQueryString(args[0].Substring(1));
                string color = details["color"];
                if (color == string.Empty) color = "#000000";
                // USERSTATE carries no prefix with a login, so the login is the lowercased display
                // name and the id is 0.
                string login = details["display-name"].ToLower();
                User user = new User(0, login, details["display-name"], color,
                    details["user-type"] == "mod" || details["badges"].Contains("broadcaster"), details["badges"].Contains("broadcaster"), details["subscriber"] == "1");

                UnityMainThreadDispatcher.Instance().Enqueue(() => {  OnUserStateReceived.Invoke(user, channel); });
            } else if (args[0].StartsWith(":") && args[1] == "PRIVMSG") {
                // :nick!nick@nick.tmi.twitch.tv PRIVMSG #channel :message
                string channel = args[2];
                // Without tags only the name from the prefix is known, so the one-argument User
                // constructor is used.
                User user = new User(args[0].Substring(1, args[0].IndexOf('!') - 1));
                string message =
                    string.Join(" ", new List<string>(args).GetRange(3, args.Length - 3).ToArray()).Substring(1);

                UnityMainThreadDispatcher.Instance().Enqueue(() => { OnMessage.Invoke(channel, user, message); });
            } else if (args[0] == ":tmi.twitch.tv" && args[1] == "NOTICE" && args[3] == ":Login") {
                UnityMainThreadDispatcher.Instance().Enqueue(() => { OnAuthenticationFailed.Invoke(); });
            }
        }
        // Only a stream that ended on its own gets here with a live state; after a user call to
        // Disconnect the state is already DISCONNECTED and nothing is queued.
        if (connectionState != ConnectionState.DISCONNECTED) {
            Debug.LogWarning("IRCClient disconnected");
            UnityMainThreadDispatcher.Instance().Enqueue(() => { Disconnect(); OnDisconnected.Invoke(); });
        }
    }

    /// <summary>
    /// Flush sends each command at once; both the reader thread (PONG) and the main thread write
    /// through this one writer.
    /// </summary>
    public void SendRaw(string message) {
        socketOut.WriteLine(message);
        socketOut.Flush();
    }

    public void Join(string channel) {
        SendRaw("JOIN " + channel);
    }

    public void RequestCapability(string capability) {
        // Produces "CAP REQ :twitch.tv/tags" and the like.
        SendRaw("CAP REQ :" + capability);
    }

    public void Part(string channel) {
        SendRaw("PART " + channel);
    }

    public void SendMessage(string channel, string message) {
        // The ':' before the text lets the message contain spaces.
        SendRaw("PRIVMSG " + channel + " :" + message);
    }

    public void Disconnect() {
        // Calling Disconnect twice throws; TwitchBot catches and logs it.
        if (connectionState == ConnectionState.DISCONNECTED) {
            throw new System.Exception("irc client disconnected");
        }
        connectionState = ConnectionState.DISCONNECTED;

        readThread.Abort();

        socket.Close();
        client.Close();
    }

    /// <summary>
    /// Splits "a=1;b=2" into a -&gt; 1 and b -&gt; 2; a repeated key keeps its last value.
    /// </summary>
    private Dictionary<string, string> ParseQueryString(string qs) {
        var nvc = new Dictionary<string, string>();
        var vars = qs.Split(';');
        foreach (var v in vars) {
            var pair = v.Split('=');
            nvc[pair[0]] = pair[1];
        }
        return nvc;
    }
}
