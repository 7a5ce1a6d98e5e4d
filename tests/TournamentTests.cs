/*
 * Runs tournament mode through the full game: registration, the split into groups, group rounds, a
 * final among the group winners, and the rewards. Group sizes are checked by calling
 * OnPrepareTournament directly and reading GameManager's private groups field. The last test
 * covers the minimum number of players for the close command and the automatic close at
 * MaxPlayers.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TournamentTests
{
    [Fact]
    public void TwoGroupsPlayThenTheFinalAndTheWinnerIsRewarded()
    {
        using (var rig = new Rig())
        {
            var viewers = Enumerable.Range(0, 12).Select(i => rig.Viewer("fan" + i)).ToArray();
            rig.StartGame("--mode", "Tournament", "--set", "CustomCommandInput=!points {winner} 5", "--set", "WhisperMessagesInput=prize");
            Assert.True(rig.Until(() => viewers[0].Heard("Registration is now open")));
            foreach (var viewer in viewers) viewer.Say("!dance");
            // Registration is not left until all twelve sign-ups have been echoed on the screen.
            Assert.True(rig.Until(() => Regex.Matches(rig.Screen, ": !dance").Count == 12 && rig.Screen.Contains("MidText: 59")));
            // Up to 100000 frames with no sleep let the whole tournament run at full speed.
            Assert.True(rig.Until(() => rig.Screen.Contains("WINS THE TOURNAMENT!"), 100000, 0));
            string screen = rig.Screen;
            // Cutting the screen at the second group heading and at the final heading gives three
            // sections. Twelve players make two groups of 6, and the final holds the 2 group
            // winners.
            int second = screen.IndexOf("GRÖÜP 2 of 2"), final = screen.IndexOf("FINÄLE");
            var parts = new[] { screen.Substring(0, second), screen.Substring(second, final - second), screen.Substring(final) };
            Assert.Equal(new[] { 6, 6, 2 }, parts.Select(p => Regex.Matches(p, @"NameTag: fan\d+").Count));
            var wins = Regex.Matches(rig.Screen, @"MidText: (\w+) WINS!").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(3, wins.Count);
            // The tournament winner must be one of the two group winners.
            Assert.Contains(wins[2], wins.Take(2));
            Assert.True(rig.Until(() => viewers[0].Heard("!points " + wins[2] + " 5")));
            Assert.True(rig.Until(() => viewers.Any(v => v.Heard("WHISPER " + wins[2] + " :prize"))));
            // Registration opening a second time shows the game returned to sign-up after the
            // tournament.
            Assert.True(rig.Until(() => viewers[0].Count("Registration is now open") == 2, 3000));
        }
    }

    [Fact]
    public void PlayersAreSplitAsEvenlyAsPossibleIntoGroupsOfAtMostTen()
    {
        using (var rig = new Rig())
        {
            var manager = rig.StartGame("--mode", "Tournament");
            var config = Object.FindObjectOfType<ConfigHolder>().config;
            var field = typeof(GameManager).GetField("groups", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // 10 players fit in one group, 11 become 5+6, and 25 become 8+8+9: the fewest groups
            // of at most ten, sizes differing by at most one, smaller groups first. The second
            // check shows players keep their sign-up order across groups.
            foreach (var sizes in new[] { new[] { 10 }, new[] { 5, 6 }, new[] { 8, 8, 9 } })
            {
                config.PlayerList = Enumerable.Range(0, sizes.Sum()).Select(i => new PlayerConfig("p" + i, 0)).ToList();
                manager.OnPrepareTournament();
                var groups = (System.Collections.Generic.List<System.Collections.Generic.List<PlayerConfig>>)field.GetValue(manager);
                Assert.Equal(sizes, groups.Select(g => g.Count));
                Assert.Equal(config.PlayerList, groups.SelectMany(g => g));
            }
        }
    }

    [Fact]
    public void ClosingNeedsThreePlayersAndMaxPlayersClosesTheRegistration()
    {
        using (var rig = new Rig(mods: new[] { "mo" }))
        {
            var mo = rig.Viewer("mo");
            var a = rig.Viewer("a");
            var b = rig.Viewer("b");
            rig.StartGame("--mode", "Tournament");
            var config = Object.FindObjectOfType<ConfigHolder>().config;
            Assert.True(rig.Until(() => mo.Heard("Registration is now open")));
            mo.Say("!dance");
            // With one player signed up, the game says it needs two to start.
            Assert.True(rig.Until(() => mo.Heard("Round starts when there are two or more Players")));
            a.Say("!dance");
            Assert.True(rig.Until(() => rig.Screen.Contains("MidText: 60")));
            mo.Say("!close");
            // Closing is refused with two players and succeeds once a third signs up.
            Assert.True(rig.Until(() => mo.Heard("Unable to close registration")));
            b.Say("!dance");
            Assert.True(rig.Until(() => config.PlayerList.Count == 3));
            mo.Say("!close");
            Assert.True(rig.Until(() => mo.Heard("Registration is now closed.")));
        }
        using (var rig = new Rig())
        {
            var viewers = new[] { rig.Viewer("a"), rig.Viewer("b"), rig.Viewer("c") };
            // In the second rig, MaxPlayers 3 makes registration close by itself when the third
            // viewer signs up.
            rig.StartGame("--mode", "Tournament", "--set", "MaxPlayersInput=3");
            Assert.True(rig.Until(() => viewers[0].Heard("Registration is now open")));
            foreach (var viewer in viewers) viewer.Say("!dance");
            Assert.True(rig.Until(() => viewers[0].Heard("Registration is now closed, max players reached")));
            Assert.Equal(3, Object.FindObjectOfType<ConfigHolder>().config.PlayerList.Count);
        }
    }
}
