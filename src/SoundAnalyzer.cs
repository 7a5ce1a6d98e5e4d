/*
 * Marks the object whose AudioSource plays the music, so that LoadingPanel can fade it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundAnalyzer : MonoBehaviour
{
}
