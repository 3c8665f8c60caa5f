/*
 * Runs an endless-mode session. Awake loads saved data, spawns the selected player vehicle if none
 * is in the scene, caches scene objects and sets the health per package for that vehicle, and
 * Start resets score and audio and begins watching for the player leaving the road. Each frame
 * until the game is won or lost, Update checks the wrong-way distance to the waypoint and then
 * every lose condition. The frame a condition holds sets gameLose and a cause index, and later
 * frames return early. A loss shows a message, may briefly slow time, then eases time to a stop in
 * real time and opens the in-game menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;




public class EndlessGameController : MonoBehaviour
{
    PlayerMachineGunnerController playerMachineGunnerController;
    PlayerMachineGunnerVocalController playerMachineGunnerVocalController;

    public GameObject[] playerVehicles;
    public Transform playerVehicleSpawnPoint;

    GameObject vehicleTouchCanvas;

    DialogBoxController dialogBoxController;

    GameObject crosshair;
    GameObject player;
    Text CommentTextField;
    GameObject waypoint;

    /// <summary>
    /// Set by WrongWayController and read by GameLoseController; nothing here clears it.
    /// </summary>
    bool wrongWay;
    bool enemyEscaped;

    /// <summary>
    /// Set true only after the player has stayed off the road through the whole 5-second grace
    /// period in PlayerOffRoadController.
    /// </summary>
    public bool playerOutOffRoad;

    float startSlowMotionDelay = 1f;
    float slowMotionDuration = 6f;
    /// <summary>
    /// Slow motion drops the time scale to 0.05 for slowMotionDuration / 25 = 0.24 scaled seconds;
    /// WaitForSeconds uses scaled time, so that lasts about 4.8 real seconds.
    /// </summary>
    float slowDownAmount = 5.0f/100.0f;


    IngameMenuController endlessIngameMenuController;

    int enemiesEscapedCount;

    string levelName;



    public GameObject fadeInScreen;



    int startLevelHealthPackageCount;
    int endtLevelHealthPackageCount;
    int subtractHealthPackageCount;
    int starCount;


    void Awake()
    {
        // Shared state is reset and then reloaded before anything below reads it.
        GameManager.Instance.resetData();
        GameManager.Instance.LoadData();

        player = GameObject.FindGameObjectWithTag("Player");

        // Instantiates the selected vehicle only when the scene has none; the second tag lookup
        // then finds the new instance.
        if (!player)
        {
            Instantiate(playerVehicles[GameManager.Instance.selectedVehicleIndex], playerVehicleSpawnPoint.position, playerVehicleSpawnPoint.rotation);
        }

         player = GameObject.FindGameObjectWithTag("Player");



        // Restores normal time, since a lose sequence in DisplayIngameMenu leaves Time.timeScale
        // at 0.
        Time.timeScale = 1;
        levelName = SceneManager.GetActiveScene().name;


        waypoint = GameObject.Find("WayPoint");

        endlessIngameMenuController = FindObjectOfType<IngameMenuController>();
        vehicleTouchCanvas = GameObject.Find("Vehicle Touch Canvas");
        dialogBoxController = FindObjectOfType<DialogBoxController>();
        CommentTextField = GameObject.Find("Comment Text Field").GetComponent<Text>();
        playerMachineGunnerController = FindObjectOfType<PlayerMachineGunnerController>();
        playerMachineGunnerVocalController = FindObjectOfType<PlayerMachineGunnerVocalController>();

        crosshair = GameObject.Find("Crosshair");


        GameManager.Instance.gameType = "Endless";

        // Health per package rises by 10 per vehicle index: index 0 gets 100 and index 5 gets 150;
        // any other index keeps the loaded value.
        if (GameManager.Instance.selectedVehicleIndex == 0)
        {
            GameManager.Instance.eachPackageHealthCount = 100;
        }
        if (GameManager.Instance.selectedVehicleIndex == 1)
        {
            GameManager.Instance.eachPackageHealthCount = 110;
        }
        if (GameManager.Instance.selectedVehicleIndex == 2)
        {
            GameManager.Instance.eachPackageHealthCount = 120;
        }
        if (GameManager.Instance.selectedVehicleIndex == 3)
        {
            GameManager.Instance.eachPackageHealthCount = 130;
        }
        if (GameManager.Instance.selectedVehicleIndex == 4)
        {
            GameManager.Instance.eachPackageHealthCount = 140;
        }
        if (GameManager.Instance.selectedVehicleIndex == 5)
        {
            GameManager.Instance.eachPackageHealthCount = 150;
        }

        // Every run starts with at least 10 health packages.
        if (GameManager.Instance.healthPackageCount < 10)
        {
            GameManager.Instance.healthPackageCount = 10;
        }

    }
    void Start()
    {
        StopAllCoroutines();

        if (GameManager.Instance.soundMusicController)
        {
            GameManager.Instance.soundMusicController.StopMusic();
        }

        GameManager.Instance.score = 0;

        AudioListener.pause = false;
        AudioListener.volume = 1;

        // Snapshot used by GameRatingController to work out how many packages this run consumed.
        startLevelHealthPackageCount = GameManager.Instance.healthPackageCount;

        StartCoroutine(PlayerOffRoadController());
    }

    // Update is called once per frame
    void Update()
    {

        // On Android the back key saves and returns to the main menu, and Home or Menu saves and
        // quits; these checks run even after the game has ended.
        if (Application.platform == RuntimePlatform.Android)
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GameManager.Instance.SaveData();
                SceneManager.LoadScene("MainMenu");
            }

            if (Input.GetKey(KeyCode.Home))
            {
                GameManager.Instance.SaveData();
                Application.Quit();
            }

            if (Input.GetKey(KeyCode.Menu))
            {
                GameManager.Instance.SaveData();
                Application.Quit();
            }
        }

        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            return;
        }

        // Wrong way is flagged first so GameLoseController can act on it in the same frame.
        WrongWayController();
        EscapedEnemyController();
        GameLoseController();

    }
    /// <summary>
    /// Saves whenever the app is sent to the background.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            GameManager.Instance.SaveData();
        }
    }

    void GameRatingController()
    {

        endtLevelHealthPackageCount = GameManager.Instance.healthPackageCount;

        // E.g. starting with 12 packages and ending with 9 gives 3 used.
        subtractHealthPackageCount = startLevelHealthPackageCount - endtLevelHealthPackageCount;

    }



    /// <summary>
    /// Waits until GameManager reports the player off the road, shows a message and allows 5
    /// seconds to return. If the player is still off, the public flag ends the run through
    /// GameLoseController; otherwise the message is cleared and a fresh copy of this coroutine
    /// starts waiting again.
    /// </summary>
    IEnumerator PlayerOffRoadController()
    {
        while (!GameManager.Instance.playerOutOffRoad)
        {
            yield return null;
        }

        CommentTextField.text = "!kÄjo¬oM#½jI]#¾M#oT•Äow";
        yield return new WaitForSeconds(5);

        if (GameManager.Instance.playerOutOffRoad)
        {
            playerOutOffRoad = true;
        }
        else
        {
            playerOutOffRoad = false;
            CommentTextField.text = null;
           StartCoroutine(PlayerOffRoadController());
        }
        yield return null;
    }

    void EscapedEnemyController()
    {

        if (GameManager.Instance.onRoadEnemies.Count > 0 && GameManager.Instance.onRoadEnemies[0] !=null && GameManager.Instance.onRoadEnemies[0].CompareTag("Enemy Vehicle"))
        {
           if((GameManager.Instance.onRoadEnemies[0].transform.position - player.transform.position).sqrMagnitude > 500000)
            {
                enemyEscaped = true;
            }
        }
    }

    void WrongWayController()
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            return;
        }

        // InverseTransformPoint gives the waypoint in the player's local space; a z below -400
        // means it lies more than 400 units behind the car's forward direction.
        if (player.transform.InverseTransformPoint(waypoint.transform.position).z < -400f)
        {

            wrongWay = true;
            CommentTextField.text = "! kºjo¨#nHoÎ#IÀ#Âz–Hj";
        }

    }

    IEnumerator ActiveFadeInScreen()
    {
        yield return new WaitForSeconds(3f);
        fadeInScreen.SetActive(true);
        yield return null;
    }



    /// <summary>
    /// Causes are checked in a fixed order without returning after one fires, so if two hold in the
    /// same frame both start menu coroutines and the later one's index and message remain.
    /// </summary>
    void GameLoseController()
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            return;
        }

        // Cause indices written to gameLoseIndex: 2 time out, 3 health, 5 escape, 6 rollover, 7
        // enemy crash, 8 wrong way, 9 off road, 10 obstacle.
        if (GameManager.Instance.timeFinished)
        {
            GameManager.Instance.gameLose = true;
            GameManager.Instance.gameLoseIndex = 2;
            crosshair.SetActive(false);

            StartCoroutine(DisplayIngameMenu(1f, 0f, 5f, 3f));
            CommentTextField.text = "!#kÃwn#·IÄIQ#¾M#·I¶p";
        }

        if (GameManager.Instance.healthPackageCount <= 0)
        {
            GameManager.Instance.gameLose = true;
            GameManager.Instance.gameLoseIndex = 3;
            crosshair.SetActive(false);


            playerMachineGunnerVocalController.PlayLoseVocal();
            StartCoroutine(DisplayIngameMenu(1f, 0f, 5f, 3f));
            CommentTextField.text = "!k{#³IµU#ÁroºH#¾TvM";
        }

        if (enemyEscaped)
        {
            GameManager.Instance.gameLose = true;
            GameManager.Instance.gameLoseIndex = 5;
            crosshair.SetActive(false);

            StartCoroutine(DisplayIngameMenu(1f, 0f, 5f, 3f));
            CommentTextField.text = "!#kºjo¨#nHoÎ#IÀ#Âz–Hj";
        }

        if (GameManager.Instance.upsideDown)
        {
            GameManager.Instance.gameLose = true;
            GameManager.Instance.gameLoseIndex = 6;
            crosshair.SetActive(false);

            // A zero delay makes StartSlowMotion begin at once.
            startSlowMotionDelay = 0f;

            StartCoroutine(StartSlowMotion());

            StartCoroutine(DisplayIngameMenu(1f, 0f, 5f, 3f));
            CommentTextField.text = "!#k{#·¼¬rH»#¸Ã{I¶";
        }
        if (GameManager.Instance.accidentWithEnemy)
        {
            GameManager.Instance.gameLose = true;
            GameManager.Instance.gameLoseIndex = 7;
            crosshair.SetActive(false);

            startSlowMotionDelay = 0f;

            playerMachineGunnerVocalController.PlayLoseVocal();

            StartCoroutine(StartSlowMotion());

            StartCoroutine(DisplayIngameMenu(1f, 0f, 5f, 3f));
            CommentTextField.text = "!#kÄjo¨#jn¼ioM#¸µ{j#¸Ã{I¶#IM";
        }

        if (wrongWay)
        {
            GameManager.Instance.gameLose = true;
            GameManager.Instance.gameLoseIndex = 8;
            crosshair.SetActive(false);

            startSlowMotionDelay = 0f;

            // Wrong way and off road use shorter ramps to a stop (2 s and 1 s) than the 5 s used
            // by the other causes.
            StartCoroutine(DisplayIngameMenu(1f, 0f, 2f, 3f));
        }



        if (playerOutOffRoad)
        {

            GameManager.Instance.gameLose = true;
            GameManager.Instance.gameLoseIndex = 9;
            crosshair.SetActive(false);

            startSlowMotionDelay = 0f;

            StartCoroutine(DisplayIngameMenu(1f, 0f, 1f, 3f));
            CommentTextField.text = "!kºjo¨#nHoÎ#IÀ#Âz–Hj";
        }




        if (GameManager.Instance.accidentWithObstacle)
        {
            GameManager.Instance.gameLose = true;
            GameManager.Instance.gameLoseIndex = 10;
            crosshair.SetActive(false);

            startSlowMotionDelay = 0f;

            StartCoroutine(StartSlowMotion());

            StartCoroutine(DisplayIngameMenu(1f, 0f, 5f, 3f));
            CommentTextField.text = "!#kÄjo¨#jn¼ioM#”ºI¶#IM";
        }
    }

    /// <summary>
    /// After delay seconds of scaled time, lerps Time.timeScale from start to end over time seconds
    /// measured with realtimeSinceStartup, so the ramp keeps advancing as the scale falls. E.g. (1,
    /// 0, 5, 3) waits 3 s, reaches 0.5 after 2.5 real seconds and 0 at 5 s, then clears the message
    /// and opens the menu.
    /// </summary>
    IEnumerator DisplayIngameMenu(float start, float end, float time, float delay)
    {

        yield return new WaitForSeconds(delay);



        float lastTime = Time.realtimeSinceStartup;
        float timer = 0.0f;
        while (timer < time)
        {
            Time.timeScale = Mathf.Lerp(start, end, timer / time);
            timer += (Time.realtimeSinceStartup - lastTime);
            lastTime = Time.realtimeSinceStartup;
            yield return null;
        }
        Time.timeScale = end;

        CommentTextField.text = null;
        endlessIngameMenuController.DisplayIngameMenu();
    }

    /// <summary>
    /// Waits while gameWin is set, then after startSlowMotionDelay drops time to slowDownAmount and
    /// later restores it to 1.
    /// </summary>
    IEnumerator StartSlowMotion()
    {
        while (GameManager.Instance.gameWin)
        {
            yield return null;
        }
        yield return new WaitForSeconds(startSlowMotionDelay);

        Time.timeScale = slowDownAmount;

        yield return new WaitForSeconds(slowMotionDuration / 25);

        Time.timeScale = 1f;
        yield return null;
    }
}
