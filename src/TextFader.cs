/*
 * Fades a CanvasGroup in, holds it for displayDuration, then fades it out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class TextFader : MonoBehaviour {
    public float fadeInDuration = 1;
    public float fadeOutDuration = 1;
    public float displayDuration = 1;

    private CanvasGroup canvasGroup;

    Coroutine co;
    private void Awake() {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
    }

    void Start() {

    }

    public void StartFadeInOut() {
        // The stored coroutine blocks overlapping runs; FadeInOut clears it at the end so the next
        // call can start again.
        if (co == null) {
            co = StartCoroutine(FadeInOut());
        }
    }
    public IEnumerator FadeInOut() {
        while (canvasGroup.alpha < 1) {

            // Alpha rises by Time.deltaTime / fadeInDuration per frame; at 60 fps with a 1-second
            // fade that is about 0.017 per frame.
            canvasGroup.alpha += Time.deltaTime / fadeInDuration;
            yield return null;
        }

        yield return new WaitForSeconds(displayDuration);

        while (canvasGroup.alpha > 0) {
            canvasGroup.alpha -= Time.deltaTime / fadeOutDuration;
            yield return null;
        }
        
        co = null;
    }
}
