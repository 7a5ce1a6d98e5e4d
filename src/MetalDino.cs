/*
 * Sets every animation state on this object to three times its normal speed, once at start.
 */
using UnityEngine;

public class MetalDino : MonoBehaviour {
    public Animation anim;

    // Use this for initialization
    void Start () {
        anim = GetComponent<Animation>();
        foreach (AnimationState state in anim) {
            state.speed = 3.0F;
        }
    }
}
