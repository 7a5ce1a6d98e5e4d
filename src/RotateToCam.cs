using UnityEngine;

public class RotateToCam : MonoBehaviour {

    // Update is called once per frame
    void Update () {
		if(Camera.main != null) {
            this.transform.LookAt(Camera.main.transform);
        }
	}
}
