/*
 * When music is on, picks a random clip from the Tracks resources at start, plays it and shows its
 * name. PlayClip replaces it with a given clip.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {
    public Text _textField;
    public bool _playMusic;
    public AudioSource _audioSource;

    private void Start() {

        if (_playMusic) {
            var clip = GetRandomClip();
            // A clip named "Some_Band-Some_Song" shows "♫ Some Band - Some Song"; names without
            // exactly one '-' leave the text field unchanged.
            string[] stringInfo = clip.name.Split('-');
            if (stringInfo.Length == 2) {
                string band = stringInfo[0].Replace('_', ' ');
                string song = stringInfo[1].Replace('_', ' ');
                _textField.text = "♫ " + band + " - " + song;
            }
            _audioSource.clip = clip;
            _audioSource.Play();
        }
    }

    private AudioClip GetRandomClip() {
        AudioClip[] possibleClips = Resources.LoadAll<AudioClip>("Tracks");
        return possibleClips[Random.Range(0, possibleClips.Length)];
    }

    internal void PlayClip(AudioClip silentMovieMusic) {
        _playMusic = false;
        _audioSource.Stop();
        _audioSource.clip = silentMovieMusic;
        _audioSource.Play();
    }
}
