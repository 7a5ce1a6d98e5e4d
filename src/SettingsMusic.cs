/*
 * Stores a slider value in PlayerPrefs, 1 when unset, and applies it as the music group's mixer
 * parameter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SettingsMusic : AbstractSettings
{
    private const float muteVolume = -80;
    private const float normalVolume = 1;
    public AudioMixer _mainMixer;

    private string PrefSave = "musicEnabled";
    public Slider _musicToggle;

    public float GetValue()
    {
        return PlayerPrefs.GetFloat(PrefSave, normalVolume);
    }

    public override void Operate()
    {
        // The stored slider value goes to the mixer as it is, with no conversion step.
        _mainMixer.SetFloat(Constants.MusicGroupVolumeParameter, GetValue());
    }

    public override void Save()
    {
        PlayerPrefs.SetFloat(PrefSave, _musicToggle.value);
    }

    public override void SetUI()
    {
        _musicToggle.value = GetValue();
    }
}
