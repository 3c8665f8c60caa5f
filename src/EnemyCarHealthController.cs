/*
 * Health of an enemy car. Damage subtracts from the health count and the floating slider. At zero
 * or below, Explode runs once: it stops the car's AI, retags it Exploded, plays the impact,
 * explosion and fire sounds and the player's success vocal, drops a mounted gun, and counts the
 * wreck on GameManager before refreshing the HUD of the running game type.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyCarHealthController : MonoBehaviour
{
    public int currentHealth;
    public int totalHealth = 100;
    public bool exploded;

    private Slider healthbar;
    private EnemyCarAiController enemyCarAiController;
    private EnemyCarAudioController enemyCarAudioController;
    private PlayerMachineGunnerVocalController playerMachineGunnerVocalController;

    private void Awake()
    {
        healthbar = transform.Find("Floating Healthbar Canvas/Slider").GetComponent<Slider>();
        enemyCarAiController = GetComponent<EnemyCarAiController>();
        enemyCarAudioController = GetComponent<EnemyCarAudioController>();
        playerMachineGunnerVocalController = FindObjectOfType<PlayerMachineGunnerVocalController>();
    }

    private void Start()
    {
        currentHealth = totalHealth;
        healthbar.maxValue = totalHealth;
        healthbar.value = totalHealth;
    }

    public void Damage(int amount)
    {
        if (exploded) return;

        currentHealth -= amount;
        healthbar.value -= amount;

        if (enemyCarAudioController)
        {
            enemyCarAudioController.BulletImpactAudio();
        }

        if (currentHealth <= 0)
        {
            Explode();
        }
    }

    void Explode()
    {
        exploded = true;
        gameObject.tag = "Exploded";

        if (enemyCarAiController)
        {
            enemyCarAiController.exploded = true;
        }

        if (enemyCarAudioController)
        {
            enemyCarAudioController.ExplosionAudio();
            enemyCarAudioController.FireAudio();
        }

        if (playerMachineGunnerVocalController)
        {
            playerMachineGunnerVocalController.PlaySuccesVocalToDestroyEnemyVehicle();
        }

        MachineGunTpsEnemyController gun = GetComponentInChildren<MachineGunTpsEnemyController>();
        if (gun)
        {
            gun.Detach();
        }

        GameManager.Instance.enemyVehicleExplodedCount++;
        GameManager.Instance.onRoadEnemyDestroyedCount++;
        GameManager.Instance.remaindedEnemyVehicle--;

        if (GameManager.Instance.gameType == "Mission")
        {
            GameManager.Instance.hudController.UpdateHud();
        }

        if (GameManager.Instance.gameType == "Endless")
        {
            GameManager.Instance.endlessHudController.UpdateHud();
        }
    }
}
