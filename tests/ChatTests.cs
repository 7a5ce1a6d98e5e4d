/*
 * Runs the chat bot end to end against a local chat server owned by a Rig, with viewers as extra
 * TCP clients whose received lines are checked. Most tests either start the whole game through
 * Rig.StartGame or build a bare ChatBotControll with the Controller helper, then poll with
 * Rig.Until while the engine runs frames. Commands records every game callback into one string, so
 * the effects of chat lines can be compared whatever order they arrive in.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class ChatTests
{
    [Fact]
    public void TheTestSceneBotLogsInAnswersAndReconnectsAfterADrop()
    {
        using (var rig = new Rig())
        {
            var viewer = rig.Viewer("viewer");
            rig.StartGame("--scene", "Test");
            // The screen is the captured console; the bot's own login echo appears once for each
            // connection.
            Assert.True(rig.Until(() => rig.Screen.Contains("me: example_bot")));
            viewer.Say("!help");
            viewer.Say("!hdm");
            viewer.Say("hello there");
            // Replies and echoes come back over different connections in any order, so they are
            // all awaited in one condition.
            Assert.True(rig.Until(() => viewer.Heard(":[BotTest] help bla") && viewer.Heard(":[BotTest] hdm bla") && rig.Screen.Contains("viewer: hello there")));
            rig.Chat.Drop();
            // After the drop, a second "me: example_bot" line (first and last index differ) shows
            // the bot logged in again and did more than print the reconnect message.
            Assert.True(rig.Until(() => rig.Screen.Contains("reconnect!") && rig.Screen.IndexOf("me: example_bot") != rig.Screen.LastIndexOf("me: example_bot")));
        }
    }

    [Fact]
    public void ALoginWithAnUnknownTokenIsRefused()
    {
        // Only the listed token is accepted, so the bot's login token is refused.
        using (var rig = new Rig(tokens: new[] { "oauth:other" }))
        {
            rig.StartGame("--scene", "Test");
            Assert.True(rig.Until(() => rig.Screen.Contains("on auth failure")));
            Assert.DoesNotContain("me: ", rig.Screen);
            // Running 300 frames with no reconnect message shows that an auth failure does not
            // lead into the retry path used after a drop.
            Assert.False(rig.Until(() => rig.Screen.Contains("reconnect!"), 300));
        }
    }

    class Commands : IChatCommands
    {
        public string Log = "";
        /// <summary>
        /// Sorts the semicolon-separated entries ordinally, so two logs with the same entries in a
        /// different order compare equal; the trailing semicolon gives an empty entry that sorts
        /// first in both.
        /// </summary>
        public string Sorted { get { return string.Join(";", System.Linq.Enumerable.OrderBy(Log.Split(';'), x => x, System.StringComparer.Ordinal)); } }
        public void ChatCommandAddPlayer(PlayerConfig player) { Log += "add " + player.Name + ";"; }
        public void ChatCommandThrowBottle() { Log += "bottle;"; }
        public void ChatCommandDisplayTopTen() { Log += "top;"; }
        public void ChatCommandCloseRegistration() { Log += "close;"; }
    }

    static ChatBotControll Controller(Config config, Commands commands)
    {
        new GameObject("Dispatcher").AddComponent<UnityMainThreadDispatcher>();
        var controller = new GameObject("ChatBotControll").AddComponent<ChatBotControll>();
        controller.SetChatCommandsCallback(commands);
        config.botLoginConfig.SetUserName("example_bot");
        config.botLoginConfig.SetOAuthToken("oauth:bot");
        config.botLoginConfig.SetChannelName("#example_channel");
        bool ready = false;
        // SetBotReady reports through the callback; up to 5000 frames with a 1 ms sleep are run,
        // and the test fails if it never fires.
        controller.SetBotReady(config, () => ready = true);
        Assert.True(Engine.RunUntil(() => ready, 5000, 1));
        return controller;
    }

    [Fact]
    public void TheJoinRulesAndTheClosePermissionDecideWhoReachesTheGame()
    {
        using (var rig = new Rig(mods: new[] { "mo" }, subs: new[] { "su" }))
        {
            var config = new Config();
            var commands = new Commands();
            Controller(config, commands);
            var viewers = new[] { rig.Viewer("vi"), rig.Viewer("mo"), rig.Viewer("su"), rig.Viewer("example_channel") };
            // Each round clears the log, has all four viewers sign up, and waits up to 3000 frames
            // for exactly the expected adds. It then runs 100 more frames to make sure nothing
            // else arrives.
            System.Action<string> round = expected =>
            {
                // Passing the expected text through Sorted makes it comparable with the log
                // regardless of order.
                expected = new Commands { Log = expected }.Sorted;
                commands.Log = "";
                foreach (var v in viewers) v.Say("!dance");
                Assert.True(rig.Until(() => commands.Sorted == expected, 3000));
                Assert.False(rig.Until(() => commands.Sorted != expected, 100));
            };
            round("add vi;add mo;add su;add example_channel;");
            // Each later round changes one rule: with isViewer off the mod, the sub and the
            // channel owner still join, and turning isSub off leaves the mod and the owner.
            config.isViewer = false;
            round("add mo;add su;add example_channel;");
            config.isSub = false;
            round("add mo;add example_channel;");
            // With mods off and subs back on, only the sub gets through, not even the channel
            // owner; channel-owner-only then admits the owner alone.
            config.isMod = false;
            config.isSub = true;
            round("add su;");
            config.isChannelOwnerOnly = true;
            round("add example_channel;");
            // The plain viewer's !close is ignored while the mod's and the channel owner's count,
            // and the sub's !bottle and !top10 still reach the game with channel-owner-only set.
            commands.Log = "";
            viewers[0].Say("!close");
            viewers[1].Say("!close");
            viewers[3].Say("!close");
            viewers[2].Say("!bottle");
            viewers[2].Say("!top10");
            Assert.True(rig.Until(() => commands.Sorted == new Commands { Log = "close;close;bottle;top;" }.Sorted, 3000));
        }
    }

    [Fact]
    public void WhispersReachTheNamedViewerAloneAndDelayedMessagesWait()
    {
        using (var rig = new Rig())
        {
            var controller = Controller(new Config(), new Commands());
            var vi = rig.Viewer("vi");
            var other = rig.Viewer("other");
            // The whisper and the delayed message are queued together; vi must get the whisper,
            // and the other viewer must see only the channel message.
            controller.SendWhisper("vi", "psst");
            controller.SendChatMessageDelayed("later", 3);
            float start = Time.time;
            Assert.True(rig.Until(() => vi.Heard("WHISPER vi :psst"), 3000));
            Assert.True(rig.Until(() => other.Heard(":later"), 3000));
            // Time.time taken just after queuing shows the 3 second delay was kept.
            Assert.True(Time.time - start >= 3);
            Assert.False(other.Heard("psst"));
        }
    }

    [Fact]
    public void TheChannelsAdvertisementIsPostedTwoSecondsAfterItIsShown()
    {
        using (var rig = new Rig(advertisement: "Follow us!"))
        {
            var controller = Controller(new Config(), new Commands());
            var viewer = rig.Viewer("vi");
            // This first show comes before any advertisement has been fetched and must post
            // nothing: the count at the end allows only one channel message.
            var fetcher = new GameObject("Ads").AddComponent<AdvirtisementFetcher>();
            fetcher.ShowAdvertisement(controller);
            float shown = Time.time;
            Assert.True(rig.Until(() => Time.time - shown > 2.5f, 3000));
            fetcher.StartFetchingAdvertisement("#example_channel");
            // The fetch shows up as a request for messageFetch.php on the screen, with the leading
            // # removed from the channel name.
            Assert.True(rig.Until(() => rig.Screen.Contains("messageFetch.php?channel=example_channel"), 3000));
            // Runs 30 more frames, sleeping 5 ms each, so the fetch's response can be handled
            // before the second show.
            Engine.RunUntil(() => false, 30, 5);
            float start = Time.time;
            fetcher.ShowAdvertisement(controller);
            Assert.True(rig.Until(() => viewer.Heard(":Follow us!"), 3000));
            Assert.True(Time.time - start >= 2);
            Assert.Equal(1, viewer.Count("PRIVMSG #example_channel :"));
        }
    }

    [Fact]
    public void ABotThatFoundTheChatDownConnectsWhenTheNextSceneAsksForIt()
    {
        using (var rig = new Rig())
        {
            var config = new Config();
            var controller = Controller(config, new Commands());
            // The port is kept so that a new server can be started on it after the first one
            // stops.
            int port = rig.Chat.Port;
            rig.Chat.Stop();
            // Once the server is stopped, the bot reports it cannot reach it.
            Assert.True(rig.Until(() => rig.Screen.Contains("Unable to connect"), 3000));
            var chat = new ChatServer(port, new string[0], new string[0], new string[0]);
            chat.Start();
            bool ready = false;
            // Calling SetBotReady again, as a new scene would, must connect to the restarted
            // server and fire the callback.
            controller.SetBotReady(config, () => ready = true);
            Assert.True(rig.Until(() => ready, 3000));
            chat.Stop();
        }
    }

    [Fact]
    public void TheUsersImageAndChatColourGoOnTheModel()
    {
        // A unique temp folder serves as the web service's image directory.
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "test-images-" + System.Guid.NewGuid())).FullName;
        // These bytes are later compared with the texture's raw data, so they must arrive
        // unchanged.
        var image = new byte[] { 137, 80, 78, 71, 1, 2, 3 };
        File.WriteAllBytes(Path.Combine(folder, "vi.png"), image);
        using (var rig = new Rig(images: folder))
        {
            var model = new GameObject("Model");
            var renderer = model.AddComponent<Renderer>();
            renderer.sharedMaterials = new[] { new Material("Shirt"), new Material("Logo") };
            var changer = model.AddComponent<PlayerMaterialChanger>();
            changer._metalHeadRenderer = renderer;
            // logoMat picks material 1 for the downloaded image, while material 0 is the one
            // checked for the chat colour.
            changer.logoMat = 1;
            changer.Init(new PlayerConfig(new User(1, "vi", "vi", "#FF0000", false, false, false), 0), "example_channel");
            Assert.True(rig.Until(() => renderer.materials[1].mainTexture != null, 3000));
            Assert.Equal(image, ((Texture2D)renderer.materials[1].mainTexture).GetRawTextureData());
            // The user's "#FF0000" becomes Color(1, 0, 0) on the first material.
            Assert.Equal(new Color(1, 0, 0), renderer.materials[0].color);
        }
    }
}
