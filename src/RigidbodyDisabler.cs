/*
 * Switches a ragdoll from animation to physics. The listed bodies start kinematic when
 * disableOnStart is set, and DropDead turns off the animator and hands all of them to physics.
 * Setting die runs DropDead once on the next Update.
 */
using UnityEngine;

public class RigidbodyDisabler : MonoBehaviour {
    public bool disableOnStart;
    public bool die;
    public Rigidbody[] rigidbodies;
    public Animator animator;

    // Use this for initialization
    void Start () {
        if (disableOnStart) {
            SetKinematic(true);
        }
    }
	
	// Update is called once per frame
	void Update () {
		if(die) {
            DropDead();
            die = false;
        }
	
	}

    private void SetKinematic(bool state) {
        for (int i = 0; i < rigidbodies.Length; i++) {
            rigidbodies[i].isKinematic = state;
        }
    }

    public void DropDead() {
        animator.enabled = false;
        SetKinematic(false);
    }
}
