/*
 * Raises a CanvasGroup's alpha from 0 to 1 over FadeInDuration seconds once StartFadeIn is set,
 * then clears the flag and resets the timer.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UIFadeIn : MonoBehaviour{
    public float FadeInDuration = 3;

    private float CurrentTime = 0;
    public bool StartFadeIn = false;

    void Start(){

    }

    void Update(){
        if (StartFadeIn) {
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
}
