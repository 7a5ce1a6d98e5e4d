/*
 * Keeps a bottle cooldown in milliseconds in PlayerPrefs, 250 when unset, and shows it on a slider
 * and label. Operate copies it into the shared config.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsBottleCoolDown : AbstractSettings
{
    const string PrefSave = "bottleCooldown";
	const int defaultValue = 250; 
    public Slider _sliderBottleCoolDown;
    public StartCanvas startCanvas;

    public Text _text;

    public int GetValue()
	{
		return PlayerPrefs.GetInt(PrefSave,defaultValue);	
	}

	public override void Operate ()
	{
		startCanvas.configHolder.config.BottleCoolDown = GetValue();	
			
		_text.text = GetValue() + " ms";

	}

    public override void Save()
    {
		// The slider value is cast to int, so any fraction is dropped.
		PlayerPrefs.SetInt(PrefSave, (int)_sliderBottleCoolDown.value);
    }

    public override void SetUI()
    {
        _sliderBottleCoolDown.value = GetValue();
		_text.text = GetValue() + " ms";
    }
}
