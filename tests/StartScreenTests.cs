/*
 * Checks that start-screen settings given on the command line reach the config and reappear in a
 * newly loaded menu scene. It also tests Highscores persistence: the top-ten order after saving
 * and reloading, and the backup file taking over when the main file is gone.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartScreenTests
{
    [Fact]
    public void EachSettingIsTakenFromItsControlAppliedAndShownInANewStartScreen()
    {
        using (new Rig())
        {
            // Each --set names a control and the value it gets, as if entered on the start screen.
            Program.Start(new[] { "--set", "BottleCoolDownSlider=400", "--set", @"WhisperMessagesInput=a\nb", "--set", "CustomCommandInput=!hi {winner}",
                "--set", "HealthDropdown=2", "--set", "MaxPlayersInput=5", "--set", "MusicSlider=-80", "--set", "RegistrationTimeSlider=3" });
            var config = Object.FindObjectOfType<ConfigHolder>().config;
            Assert.Equal(400, config.BottleCoolDown);
            Assert.Equal(new List<string> { "a", "b" }, config.WhisperList);
            Assert.Equal("!hi {winner}", config.CustomCommand);
            // Some values are mapped rather than copied: dropdown index 2 gives a multiplier of
            // 1.5, and slider value 3 gives a registration time of 1.5.
            Assert.Equal(1.5f, config.HealthMultiplier);
            Assert.Equal(5, config.MaxPlayers);
            Assert.Equal(1.5f, config.RegistrationTime);
            // Resetting the engine and loading the menu again checks that the settings were stored
            // somewhere that outlasts the scene.
            Engine.Reset();
            Engine.LoadScene(Constants.SCENE_MENU);
            Assert.Equal(400, GameObject.Find("BottleCoolDownSlider").GetComponent<Slider>().value);
            Assert.Equal("a\nb", GameObject.Find("WhisperMessagesInput").GetComponent<InputField>().text);
            Assert.Equal("!hi {winner}", GameObject.Find("CustomCommandInput").GetComponent<InputField>().text);
            Assert.Equal(2, GameObject.Find("HealthDropdown").GetComponent<Dropdown>().value);
            Assert.Equal("5", GameObject.Find("MaxPlayersInput").GetComponent<InputField>().text);
            Assert.Equal(3, GameObject.Find("RegistrationTimeSlider").GetComponent<Slider>().value);
            float volume;
            // The music slider's -80 must arrive on the mixer's volume parameter.
            Object.FindObjectOfType<SettingsMusic>()._mainMixer.GetFloat(Constants.MusicGroupVolumeParameter, out volume);
            Assert.Equal(-80, volume);
        }
    }
}

public class HighscoresTests
{
    [Fact]
    public void PlaysAndWinsAreSavedAndLoadedAndTheTopTenIsOrderedByWins()
    {
        using (new Rig())
        {
            var scores = new Highscores();
            for (int i = 0; i < 12; i++)
            {
                var user = new User(i, "fan" + i, "Fan" + i, "#112233", false, false, false);
                scores.IncrPlays(user);
                // User i gets (i*5)%12 wins: i = 0..11 gives 0,5,10,3,8,1,6,11,4,9,2,7, all
                // different. The top ten are therefore 11 down to 2, with fan7 first.
                for (int w = 0; w < (i * 5) % 12; w++) scores.IncrWins(user);
            }
            scores.Save();
            var loaded = new Highscores();
            var top = loaded.GetTop10();
            Assert.Equal(10, top.Count);
            Assert.Equal(new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 }, top.Select(e => e.wins));
            Assert.Equal("fan7", top[0].user.username);
            Assert.Equal("#112233", top[0].user.color);
            // A User built from the name alone finds the same entry.
            Assert.Equal(1, loaded.GetEntry(new User("fan7")).plays);
        }
    }

    [Fact]
    public void TheBackupIsUsedWhenTheMainFileIsMissing()
    {
        using (new Rig())
        {
            var scores = new Highscores();
            scores.IncrWins(new User("alice"));
            scores.Save();
            scores.IncrWins(new User("alice"));
            // After the second save the backup still holds the first state with 1 win, which is
            // read once the main file is deleted.
            scores.Save();
            File.Delete(Application.persistentDataPath + "/highscores.json");
            Assert.Equal(1, new Highscores().GetEntry(new User("alice")).wins);
        }
    }
}
