/*
 * When the scene loads, spawns the saved vehicle choice at the spawn point unless an object tagged
 * Player already exists. In Start it asks the music controller, if there is one, to play track 1.
 */
using UnityEngine;

public class CutSceneController : MonoBehaviour
{
    GameObject player;
    public GameObject[] playerVehicles;
    public Transform playerVehicleSpawnPoint;

    private void Awake()
    {
        // Find the main character
        player = GameObject.FindGameObjectWithTag("Player");
        // Activate the main character if player isn't already exist
        if(!player) Instantiate(playerVehicles[GameManager.Instance.selectedVehicleIndex], playerVehicleSpawnPoint.position, playerVehicleSpawnPoint.rotation);
    }

    void Start()
    {
        if(GameManager.Instance.soundMusicController)
        {
            GameManager.Instance.soundMusicController.PlayMusic(1, false);
        } 
    }
}
