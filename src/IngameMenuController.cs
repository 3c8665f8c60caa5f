/*
 * Shows and hides an in-game menu through this object's CanvasGroup rather than deactivating it,
 * and hides optional HUD canvases, the crosshair, game time and audio while it is open.
 * DisplayIngameMenu saves data and picks which of the resume and reset buttons to show from the
 * win/lose state, the level name and the health package count. Each scene-loading button restores
 * time scale and audio before loading its scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IngameMenuController : MonoBehaviour
{
    private GameObject crosshair;
    private GameObject resumeButton;
    private GameObject resetButton;
    private CanvasGroup canvasGroup;
    private string levelName;
    private GameObject hudMissionCanvas;
    private GameObject vehicleTouchCanvas;
    private GameObject dialogeBoxCanvas;
    /// <summary>
    /// GameObject.Find only returns active objects, so the resume and reset buttons and the
    /// crosshair must be active when Awake runs; the three canvases may be absent and are
    /// null-checked later.
    /// </summary>
    private void Awake()
    {
        hudMissionCanvas = GameObject.Find("HUD Mission Canvas");
        vehicleTouchCanvas = GameObject.Find("Vehicle Touch Canvas");
        dialogeBoxCanvas = GameObject.Find("Dialoge Box Canvas");
        canvasGroup = GetComponent<CanvasGroup>();
        crosshair = GameObject.Find("Crosshair");
        resumeButton = GameObject.Find("Resume Button");
        resetButton = GameObject.Find("Reset Button");
    }

    void Start()
    {
        // Alpha 0 with raycasts off makes the menu invisible and unclickable while its buttons
        // stay active.
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        levelName = SceneManager.GetActiveScene().name;
    }

    public void DisplayIngameMenu()
    {
        if (hudMissionCanvas)
        {
            hudMissionCanvas.SetActive(false);
        }
        if (vehicleTouchCanvas)
        {
            vehicleTouchCanvas.SetActive(false);
        }
        if (dialogeBoxCanvas)
        {
            dialogeBoxCanvas.SetActive(false);
        }

        AudioListener.pause = true;
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
        crosshair.SetActive(false);
        Time.timeScale = 0f;

        GameManager.Instance.SaveData();

        // Stops only the coroutines running on this component.
        StopAllCoroutines();

        // Resume is offered only while the round is neither lost nor won.
        if (GameManager.Instance.gameLose == true || GameManager.Instance.gameWin == true)
        {
            resumeButton.SetActive(false);
        }
        else
        {
            resumeButton.SetActive(true);
        }

        //If level is 0, let the player restart level
        if (levelName == "Level 0" && GameManager.Instance.healthPackageCount == 0)
        {
            resetButton.SetActive(true);
        }

        // With packages remaining, neither branch runs and the reset button keeps its previous
        // state; with none, it is shown only in Level 0.
        if (levelName != "Level 0" && GameManager.Instance.healthPackageCount == 0)
        {
            resetButton.SetActive(false);
        }
    }


    public void OnSelectResumeBotton()
    {
        if (hudMissionCanvas)
        {
            hudMissionCanvas.SetActive(true);
        }
        if (vehicleTouchCanvas)
        {
            vehicleTouchCanvas.SetActive(true);
        }
        if (dialogeBoxCanvas)
        {
            dialogeBoxCanvas.SetActive(true);
        }

        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        crosshair.SetActive(true);
        Time.timeScale = 1;
        AudioListener.pause = false;

        ButtonSoundEffect();
    }


    public void OnSelectResetBotton()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;
        ButtonSoundEffect();
        // timeScale and AudioListener.pause both persist across scene loads, so they are reset
        // before each load.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void OnSelectShopBotton()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;
        ButtonSoundEffect();
        SceneManager.LoadScene("ShopMenu");
    }

    public void OnSelectMenuBotton()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        ButtonSoundEffect();
        SceneManager.LoadScene("MainMenu");
    }

    public void OnSelectMissionBotton()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        ButtonSoundEffect();
        SceneManager.LoadScene("Mission");
    }

    public void OnSelectSettingBotton()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        ButtonSoundEffect();
        SceneManager.LoadScene("SwitchSettingMenu");
    }

    public void OnSelectExitButton()
    {
        // Saves again before quitting; the time scale is left as it is.
        GameManager.Instance.SaveData();
        Debug.Log("Quit");
        Application.Quit();
    }

    public void ButtonSoundEffect()
    {
        // The sound controller may be missing, so the click sound is skipped rather than failing.
        if (GameManager.Instance.soundEffectController)
        {
            GameManager.Instance.soundEffectController.PlayButtonSoundEffect(0);
        }
    }
}
