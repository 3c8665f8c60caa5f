/*
 * Loads nextScene FadeInDuration seconds after Start. Separately, once StartFadeIn is set, Update
 * raises the CanvasGroup's alpha from 0 to 1 over FadeInDuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(CanvasGroup))]
public class FadeInToNextScene : MonoBehaviour {
    public float FadeInDuration = 3;

    private float CurrentTime = 0;
    public bool StartFadeIn = false;

    public string nextScene;
    void Start() {
        StartCoroutine(GoToNextScene());
    }

    void Update() {
        if (StartFadeIn) {
            // CurrentTime grows each frame until it reaches FadeInDuration, then the flag and the
            // timer reset so the fade can be triggered again.
            if (CurrentTime < FadeInDuration) {
                CurrentTime += Time.deltaTime;
                StartCoroutine(FadeIn());
            }
            else {
                StartFadeIn = false;
                CurrentTime = 0;
            }
        }
    }

    IEnumerator FadeIn() {
        while (CurrentTime < FadeInDuration) {
            gameObject.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0f, 1f, CurrentTime / FadeInDuration);
            yield return null;
        }

    }

    IEnumerator GoToNextScene() {
        yield return new WaitForSeconds(FadeInDuration);

        SceneManager.LoadScene(nextScene);
        yield return null;
    }
}
