/*
 * Lets a UI event open the given address through the platform.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour {
    public void OpenMyUrl(string url) {
        Application.OpenURL(url);
    }
}
