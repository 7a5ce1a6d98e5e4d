/*
 * Picks one of the first two child models at random, hides all children, and wires the chosen
 * model's rigidbodies and animator into the RigidbodyDisabler and its material changer into the
 * parent Player. It then starts one of three random dance triggers.
 */
using UnityEngine;

public class AnimationRandomizer : MonoBehaviour
{
    Animator anim;
    // Use this for initialization
    void Awake()
    {
        int r = Random.Range(0, 2);
        // Animators are collected while all children are still active, because
        // GetComponentsInChildren skips inactive objects; index r must match child order.
        Animator[] animator = GetComponentsInChildren<Animator>();
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        transform.GetChild(r).gameObject.SetActive(true);
        GetComponent<RigidbodyDisabler>().rigidbodies = transform.GetChild(r).gameObject.GetComponentsInChildren<Rigidbody>();
        anim = animator[r];
        GetComponent<RigidbodyDisabler>().animator = anim;
        transform.parent.GetComponent<Player>()._materialChanger = transform.GetChild(r).GetComponent<PlayerMaterialChanger>();

        // The int overload of Random.Range excludes the upper bound, so dance is 0, 1 or 2 and
        // every case can occur.
        int dance = Random.Range(0, 3);
        switch (dance)
        {
            case 0:
                anim.SetTrigger("Headbang");
                break;
            case 1:
                anim.SetTrigger("Airguitar");
                break;
            case 2:
                anim.SetTrigger("Armwave");
                break;
            default:
                break;
        }

    }
}
