/*
 * Sets up the victory scene. Awake spawns the selected player vehicle when the scene has none and
 * caches its child Animator and the dialog box. Start sets the Win animation flag if an Animator
 * was found, starts the dialog coroutine by name and plays music track 2 when a music controller
 * exists.
 */
using UnityEngine;

public class FinalSceneController : MonoBehaviour
{
    DialogBoxController dialogBoxController;
    Animator animator;
    AudioSource audioSource;

    GameObject player;
    public GameObject[] playerVehicles;
    public Transform playerVehicleSpawnPoint;

    void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player");

        if (!player)
        {
            Instantiate(playerVehicles[GameManager.Instance.selectedVehicleIndex], playerVehicleSpawnPoint.position, playerVehicleSpawnPoint.rotation);
        }

        player = GameObject.FindGameObjectWithTag("Player");

        animator = player.GetComponentInChildren<Animator>();
        audioSource = GetComponent<AudioSource>();
        dialogBoxController = FindObjectOfType<DialogBoxController>();
    }
    // Start is called before the first frame update
    void Start()
    {
        if (animator)
        {
            SetWinAnimation();
        }
        // Started by name on the dialog controller, so the coroutine runs on that component's
        // object.
        dialogBoxController.StartCoroutine("DisplayDialogBox");

        if (GameManager.Instance.soundMusicController)
        {
            GameManager.Instance.soundMusicController.PlayMusic(2, false);
        }
    }

    public void SetWinAnimation()
    {
        animator.SetBool("Win", true);
    }
}
