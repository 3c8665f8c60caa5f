/*
 * Fades a CanvasGroup during a cutscene and then loads nextSceneToLoad. Start launches three
 * coroutines: two raise the fade flags after cutsceneDuration, and the third loads the scene after
 * the fade-in, fade-out and cutscene durations combined. Update advances the shared currentTime
 * while a flag is set, and FadeIn or FadeOut maps that time to alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent (typeof(CanvasGroup))]
public class CutSceneScreenFader : MonoBehaviour{
    private float currentTime;
    public float fadeInDuration = 3;
    public float fadeOutDuration = 3;
    public bool startFadeIn = false;
    public bool startFadeOut = false;

    public float cutsceneDuration = 10;
    private float totalDuration;

    public string nextSceneToLoad;
   void Start() {
        // With the defaults, 3 + 3 + 10 gives 16 seconds before the scene loads.
        totalDuration = fadeInDuration + fadeOutDuration + cutsceneDuration;

        StartCoroutine(ActiveFadeOut());
        StartCoroutine(ActiveFadeIn());
        StartCoroutine(GoToNextScene());
    }

    void Update() {
        // When both flags are raised in the same frame, this branch runs first and clears
        // startFadeOut.
        if (startFadeIn) {
            startFadeOut = false;
            // Both fades share currentTime, which is reset to 0 when either one finishes.
            if (currentTime < fadeInDuration) {
                currentTime += Time.deltaTime;
                StartCoroutine(FadeIn());
            }
            else {
                startFadeIn = false;
                currentTime = 0;
            }
        }

        if (startFadeOut) {
            startFadeIn = false;
            if (currentTime < fadeOutDuration) {
                currentTime += Time.deltaTime;
                StartCoroutine(FadeOut());
            }
            else {
                startFadeOut = false;
                currentTime = 0;
            }
        }
    }

    IEnumerator FadeIn() {
        while (currentTime < fadeInDuration) {
            // For example, currentTime 1.5 of a 3-second fade gives alpha 0.5.
            gameObject.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0f, 1f, currentTime / fadeInDuration);
            yield return null;
        }
        
    }

    IEnumerator FadeOut() {
        while (currentTime < fadeOutDuration) {
            gameObject.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1f, 0f, currentTime / fadeOutDuration);
            yield return null;
        }
        
    }

    IEnumerator ActiveFadeOut() {
        yield return new WaitForSeconds(cutsceneDuration);

        startFadeOut = true;
        yield return null;
    }
    IEnumerator ActiveFadeIn() {
        yield return new WaitForSeconds(cutsceneDuration);

        startFadeIn = true;
        yield return null;
    }

    IEnumerator GoToNextScene() {
        yield return new WaitForSeconds(totalDuration);

        SceneManager.LoadScene(nextSceneToLoad);
        yield return null;
    }
}
