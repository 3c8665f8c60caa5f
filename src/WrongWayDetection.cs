/*
 * Warns when the player drives away from the waypoint, then ends the game. Until a win or a loss,
 * each frame reads the waypoint's position in the player's local space to set blinkText and the
 * text. Two coroutines wait on that flag: one blinks the text, the other sets the loss when the
 * flag still holds 3.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WrongWayDetection : MonoBehaviour
{
    public GameObject player;
    public GameObject waypoint;
    public Text CommentTextfield;
    private bool blinkText;

    
    void Start()
    {
        StartCoroutine(BlinkText());
        StartCoroutine(GameOver());
    }
    
    void Update()
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
            return;
        WayDetection();
    }

    private void WayDetection()
    {
        // player'a gore waypoint'in dunyadaki pozisyonunu kendi local uzayindaki pozisyonuna cevir.
        Vector3 localPos = player.transform.InverseTransformPoint(waypoint.transform.position);  
        
        //  localPos'nin z ekseninde -degerde olmasi waypoint'in player'in arkasinda kaldigini gosterir. Yani player ters yone gidiyor demektir.          
        if (localPos.z < 0)
        {
            blinkText = true;
            CommentTextfield.text = "Wrong Way";
        }
        else if (localPos.z > 0)
        {
            // Only a strictly positive z clears the warning; a z of exactly 0 keeps the last
            // state.
            blinkText = false;
            CommentTextfield.text = null;
        }
    }
    
    public IEnumerator BlinkText()
    {
        while (blinkText==false || GameManager.Instance.gameLose)
            yield return null;
        
        CommentTextfield.enabled = false;
        yield return new WaitForSeconds(0.5f);
        CommentTextfield.enabled = true;
        yield return new WaitForSeconds(0.5f);
        
        // Restarting re-runs the wait, so blinking stops once blinkText is false or the game is
        // lost.
        StartCoroutine(BlinkText());
    }

    public IEnumerator GameOver()
    {
        while (blinkText == false || GameManager.Instance.gameLose)
            yield return null;

        yield return new WaitForSeconds(3.5f);

        // Reached 3.5 seconds after the warning first appears. If the player has turned back, or
        // the game has ended meanwhile, the wait starts over instead.
        if (blinkText == false || GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            StartCoroutine(GameOver());
            yield break;
        }
        GameManager.Instance.gameLose = true;
        GameManager.Instance.gameLoseIndex = 1;
        CommentTextfield.text = "Enemies Escaped!";
        yield return new WaitForSeconds(3f);
        CommentTextfield.text = "Game Over!";
        // With gameLose now true, the restarted coroutine keeps waiting from here on.
        StartCoroutine(GameOver());
    }
}
