/*
 * Keeps one custom command string in PlayerPrefs, empty when unset, mirrors it into the input
 * field and copies it into the shared config.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsCommand : AbstractSettings
{
    private const string PrefSave = "customCommand";
    private const string defaultValue = "";
    public StartCanvas startCanvas;
    
    public InputField _inputFieldCustomCommand;

    public string GetValue()
    {
        return PlayerPrefs.GetString(PrefSave, string.Empty);
    }

    public override void Operate()
    {
        startCanvas.configHolder.config.CustomCommand = GetValue();
    }

    public override void Save()
    {
        // The field's text is stored as it is, empty text included.
        PlayerPrefs.SetString(PrefSave, _inputFieldCustomCommand.text);
    }

    public override void SetUI()
    {
        _inputFieldCustomCommand.text = GetValue();
    }
}
