/*
 * Stores a maximum player count typed into a text field. It stores 0 when the field is empty or
 * isn't a number, and leaves the field blank when 0 is stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMaxPlayers : AbstractSettings
{
    private const string PrefSave = "maxPlayers";
    private const int defaultValue = 0;
    public InputField _inputField;
    public StartCanvas _startCanvas;

    public override void Operate()
    {
        _startCanvas.configHolder.config.MaxPlayers = GetValue();
    }

    public override void Save()
    {
        
        int maxPlayers = 0;
        string data = _inputField.text;
        if (!string.IsNullOrEmpty(data))
        {
            // When parsing fails, TryParse sets maxPlayers to 0, so text such as "abc" stores 0.
            Int32.TryParse(data, out maxPlayers);
        }
        PlayerPrefs.SetInt(PrefSave, maxPlayers);
    }

    public override void SetUI()
    {
        if (GetValue() > 0)
        {
            _inputField.text = GetValue().ToString();
        }
    }

    public int GetValue()
    {
        return PlayerPrefs.GetInt(PrefSave, defaultValue);
    }
}
