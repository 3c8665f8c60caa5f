/*
 * Keeps the endless HUD in step with GameManager. Awake registers this instance on GameManager and
 * caches the exploded-count and health-box texts and the health slider by object name. Start
 * looks up the score text, fills them from current values and sizes the slider to one package's
 * health. UpdateHud refreshes the two counters, and CountUp, run as a coroutine, pops the score
 * text and adds the points.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EndlessHudController : MonoBehaviour
{
    Text scoreText;

    Text enemyVehicleExplodedCountText;


    Text healthBoxCountText;

    [HideInInspector]
    public Slider inboxHealthCountSlider;

    void Awake()
    {
        GameManager.Instance.endlessHudController = this;


        enemyVehicleExplodedCountText = GameObject.Find("EnemyVehicleExplodedCountText").GetComponent<Text>();
        healthBoxCountText = GameObject.Find("HealthBoxCountText").GetComponent<Text>();
        inboxHealthCountSlider = GameObject.Find("InboxHealthCountSlider").GetComponent<Slider>();
    }
    // Start is called before the first frame update
    void Start()
    {
        // The score text is looked up only for the Endless game type, which EndlessGameController
        // sets in its Awake; every Awake has run before this Start.
        if (GameManager.Instance.gameType == "Endless")
        {
            scoreText = GameObject.Find("ScoreText").GetComponent<Text>();
        }

        scoreText.text = GameManager.Instance.score.ToString();


        enemyVehicleExplodedCountText.text = GameManager.Instance.enemyVehicleExplodedCount.ToString();
        healthBoxCountText.text = GameManager.Instance.healthPackageCount.ToString();
        inboxHealthCountSlider.maxValue = GameManager.Instance.eachPackageHealthCount;
        inboxHealthCountSlider.value = GameManager.Instance.eachPackageHealthCount;
    }

    public void UpdateHud()
    {

        enemyVehicleExplodedCountText.text = GameManager.Instance.enemyVehicleExplodedCount.ToString();
        healthBoxCountText.text = GameManager.Instance.healthPackageCount.ToString();
    }



    float countDelay = .001f;
    float duration = 5f;
    /// <summary>
    /// Grows the score text from scale 1 toward 1.5 in steps of 0.1, one per frame, adds addScore
    /// at the peak, then shrinks it back; the fixed assignments after each loop snap the scale
    /// exactly, because repeated 0.1 float steps can stop slightly short of the endpoints.
    /// </summary>
    public IEnumerator CountUp(int addScore)
    {
        float startTime = 1f;

        for (float i = startTime; i < 1.5f; i += .1f)
        {
            scoreText.gameObject.transform.localScale = new Vector3(i, i, i);
            yield return new WaitForEndOfFrame();
        }

        scoreText.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        GameManager.Instance.score += addScore;
        scoreText.text = GameManager.Instance.score.ToString();

        for (float i = 1.5f; i >= 1f; i -= .1f)
        {
            scoreText.gameObject.transform.localScale = new Vector3(i, i, i);
            yield return new WaitForEndOfFrame();
        }

        scoreText.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
