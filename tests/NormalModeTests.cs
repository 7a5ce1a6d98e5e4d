/*
 * Plays normal-mode rounds through the full game with chat viewers, and checks the highscore store
 * directly. The round test follows one game from registration through the winner's rewards and the
 * saved scores to the next registration. The other tests cover the Highscores file fallbacks and
 * the bottle cooldown; the cooldown test reads Game's private thrownBottles counter by reflection.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class NormalModeTests
{
    [Fact]
    public void AWholeRoundIsPlayedRewardedAndTheNextRoundOpens()
    {
        using (var rig = new Rig(advertisement: "Follow the channel!"))
        {
            var alice = rig.Viewer("alice");
            var bob = rig.Viewer("bob");
            var carol = rig.Viewer("carol");
            // The custom command takes the {winner} placeholder; the verbatim string gives the
            // whisper input two lines split by a literal backslash-n.
            rig.StartGame("--set", "CustomCommandInput=!points {winner} 5", "--set", @"WhisperMessagesInput=first\nsecond");
            Assert.True(rig.Until(() => alice.Heard("Registration is now open")));
            foreach (var viewer in new[] { alice, bob, carol }) viewer.Say("!dance");
            Assert.True(rig.Until(() => rig.Screen.Contains("[screen] NameTag: carol")));
            Assert.Contains("[screen] MidText: 31", rig.Screen);
            Assert.Contains("[screen] Version: 1.1", rig.Screen);
            Assert.Contains("[screen] MusicTitle: ♫ Placeholder Band - Silent Track", rig.Screen);
            // Up to 60000 frames with no sleep let the round run at full speed.
            Assert.True(rig.Until(() => rig.Screen.Contains(" WINS!"), 60000, 0));
            string winner = Regex.Match(rig.Screen, @"MidText: (\w+) WINS!").Groups[1].Value;
            Assert.True(rig.Until(() => alice.Heard("!points " + winner + " 5") && alice.Heard("Follow the channel!")));
            // The viewer whose connection received 001 for the winner's nick is the winner's own
            // connection.
            var winnerViewer = new[] { alice, bob, carol }.First(v => v.Heard("001 " + winner));
            Assert.True(rig.Until(() => winnerViewer.Heard("WHISPER " + winner + " :first")));
            // Only the first whisper line is sent; the second stays stored in whisperCommands.
            // Carriage returns are removed so line endings don't matter.
            Assert.Equal("second\n", PlayerPrefs.GetString("whisperCommands").Replace("\r", ""));
            // The file is read as UTF-16 (Encoding.Unicode); each of the three players must have
            // exactly one play.
            var scores = File.ReadAllText(Application.persistentDataPath + "/highscores.json", System.Text.Encoding.Unicode);
            Assert.Contains("\"" + winner + "\":{\"user\"", scores);
            Assert.Equal(3, Regex.Matches(scores, "\"plays\":1").Count);
            // A second "Registration is now open" shows the next round opened.
            Assert.True(rig.Until(() => alice.Count("Registration is now open") == 2, 2000));
            bob.Say("!top10");
            Assert.True(rig.Until(() => bob.Heard("Top 10: 1. " + winner + " (1 wins), ")));
        }
    }

    [Fact]
    public void AnUnreadableHighscoresFileFallsBackToTheBackupAndAnEmptyOneToNoScores()
    {
        using (new Rig())
        {
            var alice = new User(1, "alice", "alice", "#FF0000", false, false, false);
            var scores = new Highscores();
            scores.IncrWins(alice);
            scores.Save();
            // Saving twice leaves the backup with one win. The main file is then cut short, so the
            // new Highscores loads 1 win from the backup, adds one and saves, and a fresh load
            // reads 2.
            scores.Save();
            string main = Application.persistentDataPath + "/highscores.json";
            File.WriteAllText(main, "{\"alice\":{\"us", System.Text.Encoding.Unicode);
            scores = new Highscores();
            scores.IncrWins(alice);
            scores.Save();
            Assert.Equal(2, new Highscores().GetEntry(alice).wins);
            // With an empty main file and no backup, loading gives an empty top ten.
            File.WriteAllBytes(main, new byte[0]);
            File.Delete(Application.persistentDataPath + "/highscores-backup.json");
            Assert.Empty(new Highscores().GetTop10());
        }
    }

    [Fact]
    public void ARepeatedSignUpCountsOnceAndBottlesWaitForTheGameAndTheCooldown()
    {
        using (var rig = new Rig())
        {
            var alice = rig.Viewer("alice");
            var bob = rig.Viewer("bob");
            var manager = rig.StartGame("--set", "BottleCoolDownSlider=500");
            var config = Object.FindObjectOfType<ConfigHolder>().config;
            var thrown = typeof(Game).GetField("thrownBottles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            System.Func<int> bottles = () => (int)thrown.GetValue(Object.FindObjectOfType<Game>());
            Assert.True(rig.Until(() => alice.Heard("Registration is now open")));
            alice.Say("!dance");
            alice.Say("!dance");
            Assert.True(rig.Until(() => config.PlayerList.Count == 1));
            Assert.False(rig.Until(() => config.PlayerList.Count > 1, 200));
            // During registration with a single player, a throw is not counted.
            manager.ChatCommandThrowBottle();
            Assert.Equal(0, bottles());
            bob.Say("!dance");
            Assert.True(rig.Until(() => rig.Screen.Contains("NameTag: bob")));
            // After 20 frames a first throw counts and an immediate second one is blocked by the
            // cooldown.
            Engine.RunUntil(() => false, 20);
            int before = bottles();
            manager.ChatCommandThrowBottle();
            manager.ChatCommandThrowBottle();
            Assert.Equal(before + 1, bottles());
            // 20 frames later the cooldown still blocks; after 15 more, 35 frames since the
            // counted throw, a throw counts again.
            Engine.RunUntil(() => false, 20);
            before = bottles();
            manager.ChatCommandThrowBottle();
            Assert.Equal(before, bottles());
            Engine.RunUntil(() => false, 15);
            before = bottles();
            manager.ChatCommandThrowBottle();
            Assert.Equal(before + 1, bottles());
        }
    }
}
