/*
 * Runs the mission map: Awake loads saved data, Start hides the mission panels and shows star
 * ratings, and the buttons move between the map view and a single selected mission.
 * OnSelectMissionButton stores the index that the return, description and start buttons then act
 * on. Starting a mission checks a health package minimum and, for mission 9, that every earlier
 * level is won, before LoadAsync loads "Level " plus the index with a progress slider.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapMenuController : MonoBehaviour
{
    public GameObject[] missionScreens;
    public GameObject[] missionDescriptions;
    public GameObject syriaMap;
    public GameObject missionStars;

    /// <summary>
    /// missionSelected tells the return button whether to close the open mission or leave the
    /// scene.
    /// </summary>
    private bool missionSelected;
    /// <summary>
    /// Players with this many health packages or fewer see only the first star and can start only
    /// mission 0.
    /// </summary>
    private int minHealthPackageCount = 10;
    public int missionSelectedIndex;
    public GameObject MassageBox1;
    public GameObject MassageBox2;
    public GameObject LoadingSliderBar;
    public GameObject startButton;
    public GameObject descriptionButton;
    public GameObject blackScreen;
    public Image[] starImages;
    public Sprite[] starSprites;
    /// <summary>
    /// Tracks whether the open mission's description is shown; it is cleared on return, so each
    /// mission opens with its description hidden.
    /// </summary>
    bool switchbool;

    private void Awake()
    {
        // Loaded in Awake so that Start reads current health packages and star counts.
        GameManager.Instance.LoadData();
    }

    void Start()
    {
        //Start menu theme music
        if (GameManager.Instance.soundMusicController)
        {
            GameManager.Instance.soundMusicController.PlayMusic(0, true);
        }

        GameManager.Instance.lastMenuName = "SwitchMissionMenu";

        startButton.SetActive(false);
        descriptionButton.SetActive(false);
        LoadingSliderBar.SetActive(false);
        blackScreen.SetActive(false);

        foreach (GameObject screen in missionScreens)
        {
            screen.SetActive(false);
        }
        foreach (GameObject description in missionDescriptions)
        {
            description.SetActive(false);
        }

        if (GameManager.Instance.healthPackageCount <= minHealthPackageCount)
        {
            foreach (Image star in starImages)
            {
                star.enabled = false;
            }
            starImages[0].enabled = true; // show star level 0
        }
        else
        {
            foreach (Image star in starImages)
            {
                star.enabled = true;
            }
        }

        SetStarImages();
    }

    private void SetStarImages()
    {
        // Star counts index starSprites directly, so it needs one sprite per possible count; a
        // level with 2 stars gets starSprites[2].
        starImages[0].sprite = starSprites[GameManager.Instance.level0Stars];
        starImages[1].sprite = starSprites[GameManager.Instance.level1Stars];
        starImages[2].sprite = starSprites[GameManager.Instance.level2Stars];
        starImages[3].sprite = starSprites[GameManager.Instance.level3Stars];
        starImages[4].sprite = starSprites[GameManager.Instance.level4Stars];
        starImages[5].sprite = starSprites[GameManager.Instance.level5Stars];
        starImages[6].sprite = starSprites[GameManager.Instance.level6Stars];
        starImages[7].sprite = starSprites[GameManager.Instance.level7Stars];
        starImages[8].sprite = starSprites[GameManager.Instance.level8Stars];
        // The tenth image gets its sprite only when winLevelIndex is exactly 10.
        if(GameManager.Instance.winLevelIndex == 10)
        { 
            starImages[9].sprite = starSprites[GameManager.Instance.level9Stars]; 
        }
    }

    public void OnSelectMissionButton(int index)
    {
        ButtonSoundEffect();
        // The index must lie within missionScreens and, for the later handlers, within
        // missionDescriptions.
        missionScreens[index].SetActive(true);
        blackScreen.SetActive(true);
        startButton.SetActive(true);
        descriptionButton.SetActive(true);
        syriaMap.SetActive(false);
        missionStars.SetActive(false);
        missionSelected = true;
        missionSelectedIndex = index;
    }

    public void OnSelectReturnButton()
    {
        ButtonSoundEffect();
        if (missionSelected)
        {
            missionScreens[missionSelectedIndex].SetActive(false);
            missionDescriptions[missionSelectedIndex].SetActive(false);
            blackScreen.SetActive(false);
            startButton.SetActive(false);
            descriptionButton.SetActive(false);
            missionSelected = false;
            syriaMap.SetActive(true);
            missionStars.SetActive(true);
            switchbool = false;
        }
        else
        {
            SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
        }
    }

    public void OnSelectStartButton()
    {
        ButtonSoundEffect();
        if (!missionSelected)
        {
            return;
        }
        foreach (GameObject description in missionDescriptions)
        {
            description.SetActive(false);
        }
        // Mission 0 is exempt; any other needs more than 10 health packages, so with exactly 10,
        // MassageBox2 opens and nothing loads.
        if (missionSelectedIndex != 0 && GameManager.Instance.healthPackageCount <= minHealthPackageCount)
        {
            MassageBox2.SetActive(true);
            return;
        }
        // Mission 9 opens only when levels 0 to 8 are all won; otherwise MassageBox1 is shown.
        if (missionSelectedIndex == 9)
        {
            if (GameManager.Instance.winLevel0 &&
                GameManager.Instance.winLevel1 &&
                GameManager.Instance.winLevel2 &&
                GameManager.Instance.winLevel3 &&
                GameManager.Instance.winLevel4 &&
                GameManager.Instance.winLevel5 &&
                GameManager.Instance.winLevel6 &&
                GameManager.Instance.winLevel7 &&
                GameManager.Instance.winLevel8
                )
            {
                // Disabling the pressed button prevents a second load from a repeated tap.
                EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;
                LoadingSliderBar.SetActive(true);
                StartCoroutine(LoadAsync("Level " + missionSelectedIndex));
            }
            else
            {
                MassageBox1.SetActive(true);
            }
        }
        else
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;
            LoadingSliderBar.SetActive(true);
            // Scene names follow the index, so index 3 loads "Level 3".
            StartCoroutine(LoadAsync("Level " + missionSelectedIndex));
        }

    }

    public void OnSelectDescriptionButton()
    {
        ButtonSoundEffect();
        switchbool = !switchbool;
        // Each press flips the visibility of the selected mission's description.
        missionDescriptions[missionSelectedIndex].SetActive(switchbool);
    }

    public void OnSelectShopButton()
    {
        ButtonSoundEffect();
        SceneManager.LoadScene("ShopMenu");
    }

    IEnumerator LoadAsync(string name)
    {
        AsyncOperation sync = SceneManager.LoadSceneAsync(name);

        while (!(sync.isDone))
        {
            // Progress stops at 0.9 until activation, so dividing by 0.9 scales it to a full bar:
            // 0.45 shows 0.5.
            float progressValue = Mathf.Clamp01(sync.progress / .9f);
            LoadingSliderBar.GetComponent<Slider>().value = progressValue;
            yield return null;
        }
    }

    public void ButtonSoundEffect()
    {
        if (GameManager.Instance.soundEffectController)
        {
            GameManager.Instance.soundEffectController.PlayButtonSoundEffect(0);
        }
    }
}
