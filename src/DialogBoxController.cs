/*
 * Slides dialogBox up to upDestination after startDelay seconds, holds it for displayDuration,
 * then slides it down to DownDestination. The coroutine only runs when a caller starts it with
 * StartCoroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DialogBoxController : MonoBehaviour{
    public GameObject dialogBox;
    public GameObject upDestination;
    public GameObject DownDestination;

    public float startDelay = 8;
    public float displayDuration = 6;
    public float speed = 50;

    void Start() {
        
    }

    public IEnumerator DisplayDialogBox() {
        yield return new WaitForSeconds(startDelay);

        // The loop tests only y, but MoveTowards moves on all axes at speed units per second; for
        // example 100 units at speed 50 takes 2 seconds.
        while(dialogBox.transform.position.y < upDestination.transform.position.y) {
            dialogBox.transform.position = Vector3.MoveTowards(dialogBox.transform.position, 
                                           upDestination.transform.position, Time.deltaTime * speed);
            yield return null;
        }

        yield return new WaitForSeconds(displayDuration);

        while (dialogBox.transform.position.y > DownDestination.transform.position.y) {
            dialogBox.transform.position = Vector3.MoveTowards(dialogBox.transform.position,
                                           DownDestination.transform.position, Time.deltaTime * speed);
            yield return null;
        }
    }
}
