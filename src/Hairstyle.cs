/*
 * Shows one random hairstyle object, hiding the others, and tints its renderer with a random color
 * from the list when any colors are set.
 */
using UnityEngine;

public class Hairstyle : MonoBehaviour
{
	public GameObject[] hairstyles;
	public Color[] hairColors;
	// Use this for initialization
	void Awake ()
	{
		// The upper bound is exclusive, so rnd always names an existing style when the array is
		// not empty.
		int rnd = Random.Range(0,hairstyles.Length);
		SetHairstyle(rnd);
	}
	
	public void SetHairstyle( int style )
	{
		for (int i = 0; i < hairstyles.Length; i++)
		{
			hairstyles[i].SetActive(false);
		}
		if (style < hairstyles.Length)
			hairstyles[style].SetActive(true);
		if( hairColors.Length > 0 && style < hairstyles.Length )
		{
			int rnd = Random.Range(0, hairColors.Length);
			Renderer renderer = hairstyles[style].GetComponent<Renderer>();
			
			if( renderer != null )
			    renderer.material.color = hairColors[rnd];
		}
	}

}
