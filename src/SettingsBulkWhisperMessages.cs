/*
 * Stores a multi-line whisper list as one PlayerPrefs string. GetValue splits it into lines, both
 * for the config and for sizing the input's text area, while SetUI and Save work with the raw
 * text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SettingsBulkWhisperMessages : AbstractSettings
{
    public const string PrefSave = "whisperCommands";
    public InputField _inputField;
    public Text _text;
    public StartCanvas _startCanvas;

    private List<string> defaultWhisperList = new List<string>();

    public override void Operate()
    {
        _startCanvas.configHolder.config.WhisperList = GetValue();	
    }

    public override void Save()
    {
        PlayerPrefs.SetString(PrefSave, _inputField.text);
    }

    public override void SetUI()
    {
        var size = _inputField.textComponent.rectTransform.sizeDelta;
        // The height grows by 30 units per stored line, so three lines give 90.
        size.y = 30 * GetValue().Count;
        _inputField.textComponent.rectTransform.sizeDelta = size;
        _inputField.text = PlayerPrefs.GetString(PrefSave, string.Empty);
    }

    public List<string> GetValue() {
        // With nothing stored, this returns the shared default list rather than a new one.
        List<string> value = defaultWhisperList;
        string data = PlayerPrefs.GetString(PrefSave, string.Empty);
        if (!string.IsNullOrEmpty(data)){
            value = SplitByLineEndings(data);
        }
        return value;
    }

    private List<string> SplitByLineEndings(string data){
        // Blank lines are dropped, so they add no height and no entries.
        return new List<string>(data.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries));
    }
}
