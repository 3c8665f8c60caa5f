/*
 * Builds the level selection screen: Start copies each saved star count from the GlobalController
 * into a grid of 24 icons, three difficulties for each of eight levels, and the Level00N handlers
 * start loading their scene. Level 01 is always open; each later level opens only once the
 * previous one is won, otherwise a message box is shown. Loading runs through LoadAsync, which
 * drives a slider that stays hidden until a level is chosen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelController : MonoBehaviour
{
    private GlobalController globalController;

    private SoundEffectController SoundEffectControllerScript;

    public GameObject MassageBox1;
    private GameObject LoadingSliderBar;
    public Sprite[] StarsSprite;
    public Sprite LockSprite;
    public Image[] LevelStarIcon;

    /// <summary>
    /// Lookups run in Awake so Start and the handlers can use them; the loading bar must be active
    /// at that point because GameObject.Find skips inactive objects.
    /// </summary>
    private void Awake()
    {
        globalController = FindObjectOfType<GlobalController>();
        SoundEffectControllerScript = FindObjectOfType<SoundEffectController>();

        LoadingSliderBar = GameObject.Find("Loading Slider Bar");
    }

    // Start is called before the first frame update
    void Start()
    {
        // The message box starts hidden and is opened only by a locked level's button.
        MassageBox1.SetActive(false);
        LoadingSliderBar.SetActive(false);

        // Star counts are used directly as indices into StarsSprite, so the array needs one sprite
        // for every count a level can hold. Icons go level by level as easy, medium, hard: for
        // example, Level3StarsMedium = 2 sets LevelStarIcon[7] to StarsSprite[2].
        LevelStarIcon[0].sprite = StarsSprite[globalController.Level1StarsEasy];
        LevelStarIcon[1].sprite = StarsSprite[globalController.Level1StarsMedium];
        LevelStarIcon[2].sprite = StarsSprite[globalController.Level1StarsHard];

        LevelStarIcon[3].sprite = StarsSprite[globalController.Level2StarsEasy];
        LevelStarIcon[4].sprite = StarsSprite[globalController.Level2StarsMedium];
        LevelStarIcon[5].sprite = StarsSprite[globalController.Level2StarsHard];

        LevelStarIcon[6].sprite = StarsSprite[globalController.Level3StarsEasy];
        LevelStarIcon[7].sprite = StarsSprite[globalController.Level3StarsMedium];
        LevelStarIcon[8].sprite = StarsSprite[globalController.Level3StarsHard];

        LevelStarIcon[9].sprite = StarsSprite[globalController.Level4StarsEasy];
        LevelStarIcon[10].sprite = StarsSprite[globalController.Level4StarsMedium];
        LevelStarIcon[11].sprite = StarsSprite[globalController.Level4StarsHard];

        LevelStarIcon[12].sprite = StarsSprite[globalController.Level5StarsEasy];
        LevelStarIcon[13].sprite = StarsSprite[globalController.Level5StarsMedium];
        LevelStarIcon[14].sprite = StarsSprite[globalController.Level5StarsHard];

        LevelStarIcon[15].sprite = StarsSprite[globalController.Level6StarsEasy];
        LevelStarIcon[16].sprite = StarsSprite[globalController.Level6StarsMedium];
        LevelStarIcon[17].sprite = StarsSprite[globalController.Level6StarsHard];

        LevelStarIcon[18].sprite = StarsSprite[globalController.Level7StarsEasy];
        LevelStarIcon[19].sprite = StarsSprite[globalController.Level7StarsMedium];
        LevelStarIcon[20].sprite = StarsSprite[globalController.Level7StarsHard];

        LevelStarIcon[21].sprite = StarsSprite[globalController.Level8StarsEasy];
        LevelStarIcon[22].sprite = StarsSprite[globalController.Level8StarsMedium];
        LevelStarIcon[23].sprite = StarsSprite[globalController.Level8StarsHard];
    }


    IEnumerator LoadAsync(string name)
    {
        // LoadSceneAsync activates the scene when loading completes, replacing this one because
        // Single mode is the default.
        AsyncOperation sync = SceneManager.LoadSceneAsync(name);


        while (!(sync.isDone))
        {
            // Unity reports progress only up to 0.9 while loading and reaches 1 at activation, so
            // dividing by 0.9 fills the bar: progress 0.45 shows 0.5, and 0.9 or more clamps to 1.
            float progressValue = Mathf.Clamp01(sync.progress / .9f);

            LoadingSliderBar.GetComponent<Slider>().value = progressValue;

            yield return null;
        }
    }





    public void Level001()
    {
        // Disabling the clicked button stops a second tap from starting another load while this
        // one runs; currentSelectedGameObject is the button that raised the event.
        EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;
        LoadingSliderBar.SetActive(true);
        StartCoroutine(LoadAsync("Level 01"));
    }

    public void Level002()
    {
        // WinLevel1 gates Level 02, and each later handler checks the level before it in the same
        // way.
        if (globalController.WinLevel1)
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;
            LoadingSliderBar.SetActive(true);
            StartCoroutine(LoadAsync("Level 02"));
        }
        else
        {
            // For a locked level only the message box opens; nothing loads and the button stays
            // enabled.
            MassageBox1.SetActive(true);
        }
    }

    public void Level003()
    {
        if (globalController.WinLevel2)
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;
            LoadingSliderBar.SetActive(true);
            StartCoroutine(LoadAsync("Level 03"));
        }
        else
        {
            MassageBox1.SetActive(true);
        }
    }

    public void Level004()
    {
        if (globalController.WinLevel3)
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;
            LoadingSliderBar.SetActive(true);
            StartCoroutine(LoadAsync("Level 04"));
        }
        else
        {
            MassageBox1.SetActive(true);
        }
    }

    public void Level005()
    {
        if (globalController.WinLevel4)
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;
            LoadingSliderBar.SetActive(true);
            StartCoroutine(LoadAsync("Level 05"));
        }
        else
        {
            MassageBox1.SetActive(true);
        }
    }

    public void Level006()
    {
        if (globalController.WinLevel5)
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;
            LoadingSliderBar.SetActive(true);
            StartCoroutine(LoadAsync("Level 06"));
        }
        else
        {
            MassageBox1.SetActive(true);
        }
    }

    public void Level007()
    {
        if (globalController.WinLevel6)
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;
            LoadingSliderBar.SetActive(true);
            StartCoroutine(LoadAsync("Level 07"));
        }
        else
        {
            MassageBox1.SetActive(true);
        }
    }

    public void Level008()
    {
        if (globalController.WinLevel7)
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;
            LoadingSliderBar.SetActive(true);
            StartCoroutine(LoadAsync("Level 08"));
        }
        else
        {
            MassageBox1.SetActive(true);
        }
    }

    public void MainMenu()
    {
        // Loads synchronously, without the progress bar.
        SceneManager.LoadScene("Menu", LoadSceneMode.Single);
    }
}
