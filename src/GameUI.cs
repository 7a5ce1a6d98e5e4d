/*
 * The text in the middle of the screen: seconds left to sign up, the winner.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    public Text _midText;

    public void SetMidText(string text)
    {
        _midText.text = text;
    }
}
