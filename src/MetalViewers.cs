/*
 * Gives each animated crowd figure under this object a random material and starts its jump
 * animation at a random point.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetalViewers : MonoBehaviour {
    public Material[] materials;
    private List<Animator> animators = new List<Animator>();
    private void Awake() {
        var animArray = GetComponentsInChildren<Animator>();
        for (int i = 0; i < animArray.Length; i++) {
            animators.Add(animArray[i]);
        }

        for (var i = 0; i < animators.Count; i++) {
            var renderer = animators[i].GetComponent<Renderer>();
            if (renderer != null) {
                renderer.material = materials[Random.Range(0, materials.Length)];
            }
            // The random normalized start time between 0 and 0.9 keeps the figures from jumping in
            // step.
            var randomDelay = Random.Range(0, 0.9f);
            animators[i].Play("viewer_jump", 0, randomDelay);
        }
    }
}
