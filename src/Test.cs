/*
 * Connects a TwitchBot at start and logs its events, printing the thread id in Awake and in
 * OnReady so the two can be compared.
 */
using UnityEngine;

public class Test : MonoBehaviour {
    private TwitchBot bot;

    private void Awake() {
        Debug.Log("Default Thread: " + System.Threading.Thread.CurrentThread.ManagedThreadId);
        this.bot = new TwitchBot("example_bot", "oauth:YOUR_OAUTH_TOKEN", "#example_channel");

        bot.OnReady.AddListener(() => {
            Debug.Log("OnReady Thread: " + System.Threading.Thread.CurrentThread.ManagedThreadId);

            Debug.Log("me: " + bot.user);
        });

        bot.OnMessage.AddListener((user, message) => {
            Debug.Log(user + ": " + message);
        });

        bot.OnCommand.AddListener((user, command, args) => {
            Debug.Log("unknown command " + command);
        });

        // Reconnects whenever the connection drops by itself.
        bot.OnDisconnected.AddListener(() => {
            Debug.Log("reconnect!");
            bot.Connect();
        });

        // Disconnecting here doesn't raise OnDisconnected, because IRCClient raises it only when
        // the stream ends while still connected, so no reconnect follows.
        bot.OnAuthenticationFailed.AddListener(() => {
            Debug.Log("on auth failure");
            bot.Disconnect();
        });

        // A chat line "!help" runs this handler.
        bot.commands["help"] = (user, args) => {
            bot.Say("[BotTest] help bla");
        };
        bot.commands["hdm"] = (user, args) => {
            bot.Say("[BotTest] hdm bla");
        };
    }


    private void Start() {
        bot.Connect();
    }

    /// <summary>
    /// Disabling the component closes the connection.
    /// </summary>
    private void OnDisable() {
        bot.Disconnect();
    }
}
