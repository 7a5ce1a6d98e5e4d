/*
 * Each call to Rotate starts an endless coroutine that turns the object one degree about the up
 * axis every frame, so repeated calls add speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateMe : MonoBehaviour {
    public void Rotate() {
        StartCoroutine(RotateRoutine());
    }

    private IEnumerator RotateRoutine() {
        while (true) {
            transform.Rotate(Vector3.up);
            yield return new WaitForEndOfFrame();
        }
    }
}
