/*
 * Keeps the object it sits on alive across scene loads from Awake onward.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{

	// Use this for initialization
	void Awake ()
	{
		DontDestroyOnLoad (this.gameObject);
	}
}
