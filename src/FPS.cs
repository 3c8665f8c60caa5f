/*
 * Shows a frame-rate label with IMGUI, or Pause while Time.timeScale is not 1.
 */
using System.Collections;

using UnityEngine;

public class FPS : MonoBehaviour
{

    string label = "";

    float count;

    IEnumerator Start()
    {
        GUI.depth = 2;
        while (true)
        {
            if (Time.timeScale == 1)
            {
                yield return new WaitForSeconds(0.1f);
                // The rate comes from a single frame's deltaTime, so 0.02 seconds gives 50; with
                // both waits the label refreshes about every 0.6 seconds.
                count = (1 / Time.deltaTime);
                label = "FPS :" + (Mathf.Round(count));
            }
            else
            {
                label = "Pause";
            }

                yield return new WaitForSeconds(0.5f);
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(50, 400, 100, 500), label);
    }
}
