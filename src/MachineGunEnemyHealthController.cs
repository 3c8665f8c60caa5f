/*
 * Health of the target that the first-person gun shoots at. TakeDamage subtracts from the health
 * count and the floating slider; at zero or below the target dies once, hiding its health canvas
 * and handing over to its EnemyHealthController, when it has one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MachineGunEnemyHealthController : MonoBehaviour
{
    public bool death;
    public int currentHealth;
    public int totalHealth = 100;
    private Slider healthbar;
    private Canvas HealthCanvas;

    private void Awake()
    {
        healthbar = transform.Find("Floating Healthbar Canvas/Slider").GetComponent<Slider>();
        HealthCanvas = transform.Find("Floating Healthbar Canvas").GetComponent<Canvas>();
    }

    private void Start()
    {
        currentHealth = totalHealth;
        healthbar.maxValue = totalHealth;
        healthbar.value = totalHealth;
    }

    public void TakeDamage(int amount)
    {
        if (death) return;

        currentHealth -= amount;
        healthbar.value -= amount;

        if (currentHealth <= 0)
        {
            death = true;
            HealthCanvas.enabled = false;

            EnemyHealthController enemyHealthController = GetComponent<EnemyHealthController>();
            if (enemyHealthController)
            {
                enemyHealthController.Death();
            }
        }
    }
}
