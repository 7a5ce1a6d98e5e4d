/*
 * Shows a silent-movie style exclamation card when a punch lands.
 */
using UnityEngine;
using UnityEngine.UI;

public class SilentMovie : MonoBehaviour
{
    public Text _text;
    public string[] exclamations = { "BAM!", "POW!", "WHAM!", "OUCH!", "CRUNCH!" };

    public void ShowRandomExclamation()
    {
        _text.text = exclamations[Random.Range(0, exclamations.Length)];
    }
}
