/*
 * Stores registration time in minutes, while the slider moves in half-minute steps, and copies the
 * minutes into the shared config.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsRegistrationTime : AbstractSettings {

    const string PrefSave = "registrationTime";
    const float defaultValue = 1;

    public StartCanvas _startCanvas;

    public Slider _slider;
    public Text _text;

    public override void Operate()
    {
        _startCanvas.configHolder.config.RegistrationTime = GetValue();
    }

    public override void Save()
    {
        // A slider value of 3 gives 1.5 min; SetUI multiplies by 2 to restore the slider.
        float value = _slider.value/2f;
        // The label is refreshed on save, with one decimal place.
        _text.text = value.ToString("0.0") + " min";
        PlayerPrefs.SetFloat(PrefSave, value);
    }

    public override void SetUI()
    {
        float v = GetValue();
        _text.text = v + " min";
        _slider.value = v * 2;
    }

    public float GetValue()
    {
        return PlayerPrefs.GetFloat(PrefSave, defaultValue);
    }
}
