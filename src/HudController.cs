/*
 * Keeps the mission HUD in step with GameManager. Awake registers this instance on GameManager and
 * caches the remaining-enemy and health-box texts and the health slider by object name. Start
 * sizes the slider to one package's health, and UpdateHud refreshes the two counters.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudController : MonoBehaviour
{
    Text remaindedEnemyVehicleText;

    Text healthBoxCountText;

    [HideInInspector]
    public Slider inboxHealthCountSlider;

    void Awake()
    {
        GameManager.Instance.hudController = this;

        remaindedEnemyVehicleText = GameObject.Find("RemaindedEnemyVehicleText").GetComponent<Text>();
        healthBoxCountText = GameObject.Find("HealthBoxCountText").GetComponent<Text>();
        inboxHealthCountSlider = GameObject.Find("InboxHealthCountSlider").GetComponent<Slider>();
    }

    void Start()
    {
        UpdateHud();
        inboxHealthCountSlider.maxValue = GameManager.Instance.eachPackageHealthCount;
        inboxHealthCountSlider.value = GameManager.Instance.eachPackageHealthCount;
    }

    public void UpdateHud()
    {
        remaindedEnemyVehicleText.text = GameManager.Instance.remaindedEnemyVehicle.ToString();
        healthBoxCountText.text = GameManager.Instance.healthPackageCount.ToString();
    }
}
