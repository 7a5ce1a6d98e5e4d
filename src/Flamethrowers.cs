/*
 * Toggles a flame effect by playing or stopping every child particle system and switching every
 * child light on or off together. Children are collected once in Awake, so ones added or activated
 * later are not affected.
 */
using UnityEngine;

public class Flamethrowers : MonoBehaviour
{
	ParticleSystem[] particles;
	Light[] lights;

	void Awake ()
	{
		particles = GetComponentsInChildren<ParticleSystem> ();
		lights = GetComponentsInChildren<Light> ();
	}

	public void ThrowFlames ()
	{
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].Play ();
		}
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].enabled = true;
		}
	}

	public void StopThrowingFlames ()
	{
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].Stop ();
		}
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].enabled = false;
		}
	}

}
