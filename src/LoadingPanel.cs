/*
 * Fades a canvas group in or out over about a second and, at the same time, fades the music of a
 * SoundAnalyzer's AudioSource, if one exists. It also shows which group of a round is loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour {
    public CanvasGroup canvasGroup;
    public Text textGroup;
    private AudioSource music;
    public bool hideOnstart;

    // Use this for initialization
    void Awake() {
        // With hideOnstart off the panel starts fully visible, so the call below fades it out;
        // with it on and alpha already 0, that call returns at once.
        if(!hideOnstart)
            canvasGroup.alpha = 1;
        if (GameObject.FindObjectOfType<SoundAnalyzer>() != null) {
            music = GameObject.FindObjectOfType<SoundAnalyzer>().GetComponent<AudioSource>();
        }
        MakePanelVisible(false);
    }


    public void MakePanelVisible(bool state) {
        float goal = state ? 1 : 0;

        if (canvasGroup.alpha == goal)
            return;

        // Stops a running fade first, so two fades never change alpha at once.
        StopAllCoroutines();
        StartCoroutine(FadePanel(goal));
    }

    private IEnumerator FadePanel(float goalAlpha) {
        var initAlpha = canvasGroup.alpha;
        float timeLeft = 1;
        // The loop stops with 0.05 s left; the lines below snap to the final values.
        while (timeLeft > 0.05f) {
            if (music != null) {
                // The volume runs from goal to start: fading the panel in from 0 to 1 takes the
                // volume from 1 down to 0.
                music.volume = Mathf.Lerp(goalAlpha, initAlpha, 1 - timeLeft);
            }
            canvasGroup.alpha = Mathf.Lerp(initAlpha, goalAlpha, 1 - timeLeft);
            timeLeft -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (music != null) {
            music.volume = initAlpha;
        }
        canvasGroup.alpha = goalAlpha;
    }

    public void Reset() {
        textGroup.text = string.Empty;
    }

    internal void SetGroup(bool showGroup, int currentGroup, int of) {
        if (!showGroup) {
            textGroup.text = string.Empty;
        } else if (currentGroup >= of) {
            textGroup.text = "FINÄLE";
        } else {
            textGroup.text = "GRÖÜP " + (currentGroup + 1) + " of " + of;
        }

    }
}
