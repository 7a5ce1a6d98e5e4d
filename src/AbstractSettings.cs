/*
 * On Awake, every setting fills its UI first, then applies its stored value.
 */
using UnityEngine;

public abstract class AbstractSettings : MonoBehaviour
{
    void Awake()
    {
        SetUI();
		Operate();
    }

    public abstract void SetUI();
	public abstract void Operate();
	public abstract void Save();
}
