/*
 * Maps a dropdown index to a health multiplier in steps of 0.5 and back, storing the multiplier in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsHealth : AbstractSettings
{
    private string PrefSave = "healthValue";
    private const float defaultValue = 1;
    public Dropdown _healthDropDown;
    public StartCanvas startCanvas;

    public float GetValue()
    {
        return PlayerPrefs.GetFloat(PrefSave, defaultValue);
    }

	public override void Operate ()
	{
		startCanvas.configHolder.config.HealthMultiplier = GetValue();
	}

    public override void Save()
    {
        // Index 0 gives 0.5, 1 gives 1.0 and 2 gives 1.5.
        float v = 0.5f + (_healthDropDown.value * 0.5f);
        PlayerPrefs.SetFloat(PrefSave, v);
    }

    public override void SetUI()
    {
        // This inverts Save: 1.5 gives (1.5 - 0.5) / 0.5 = 2, and the default 1 gives index 1.
        int index = (int)((GetValue() - 0.5f) / 0.5f);
        _healthDropDown.value = index;
    }
}
