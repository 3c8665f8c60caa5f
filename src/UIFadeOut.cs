/*
 * Lowers a CanvasGroup's alpha from 1 to 0 over FadeOutDuration seconds once StartFadeOut is set.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UIFadeOut : MonoBehaviour
{
    public float FadeOutDuration = 3;

    private float CurrentTime = 0;
    public bool StartFadeOut = false;

    void Start()
    {

    }

    void Update()
    {
        if (StartFadeOut)
        {
            if (CurrentTime < FadeOutDuration)
            {
                // CurrentTime is advanced only here; at FadeOutDuration the flag and the timer
                // reset.
                CurrentTime += Time.deltaTime;
                StartCoroutine(FadeOut());
            }
            else
            {
                StartFadeOut = false;
                CurrentTime = 0;
            }
        }
    }

    IEnumerator FadeOut()
    {
        while (CurrentTime < FadeOutDuration)
        {
            gameObject.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1f, 0f, CurrentTime / FadeOutDuration);
            yield return null;
        }
    }
}
