/*
 * Runs a pause overlay: PauseMenu saves data and freezes time, while Resume and the scene-leaving
 * handlers restore the time scale first. Audio is paused by a self-restarting coroutine that
 * watches whether the overlay is active, so anything that shows or hides the overlay also toggles
 * sound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HudMenuController : MonoBehaviour
{
    private SoundEffectController soundEffectController;
    private GameObject pauseMenu;
    private GameObject resumeButton;
    private VerticalLayoutGroup verticalLayoutGroup;
    private Text massageText;
    /// <summary>
    /// Child paths must match the hierarchy exactly, or Awake throws on the null result.
    /// </summary>
    private void Awake()
    {
        soundEffectController = FindObjectOfType<SoundEffectController>();
        pauseMenu = transform.Find("Pause Menu").gameObject;
        resumeButton = transform.Find("Pause Menu/Resume Button").gameObject;
        verticalLayoutGroup = pauseMenu.GetComponent<VerticalLayoutGroup>();
        massageText = transform.Find("Massage Text").gameObject.GetComponent<Text>();
    }

    void Start()
    {
        AudioListener.pause = false;
        pauseMenu.SetActive(false);
        StartCoroutine(PauseMenuActivity());
    }

    /// <summary>
    /// WaitUntil polls every frame regardless of timeScale, so it still notices the overlay while
    /// the game is frozen.
    /// </summary>
    IEnumerator PauseMenuActivity()
    {
        yield return new WaitUntil(() => pauseMenu.activeSelf);
        AudioListener.pause = true;

        yield return new WaitUntil(() => !pauseMenu.activeSelf);
        AudioListener.pause = false;
        StartCoroutine(PauseMenuActivity());
    }

    public void SkipStartScene()
    {
        SceneManager.LoadScene("Level 01", LoadSceneMode.Single);
    }

    public void SkipCutScene1()
    {
        // When ActivationState is false, the player goes to the Payment scene instead of Level 02.
        if(FindObjectOfType<GlobalController>().ActivationState)
        {
            SceneManager.LoadScene("Level 02", LoadSceneMode.Single);
        }
        else
        {
            SceneManager.LoadScene("Payment", LoadSceneMode.Single);
        }
    }

    public void SkipCutScene2()
    {
        SceneManager.LoadScene("Level 07", LoadSceneMode.Single);
    }

    public void PauseMenu()
    {
        pauseMenu.SetActive(true);
        GameManager.Instance.SaveData();

        // After a loss the resume button is hidden and the spacing is pulled to -300, so the
        // remaining buttons close the gap.
        if (GameManager.Instance.gameLose == true)
        {
            GameManager.Instance.gameLoseIndex = 0;
            massageText.enabled = false;
            resumeButton.SetActive(false);
            verticalLayoutGroup.spacing = -300f;
        }

        Time.timeScale = 0f;
    }

    public void Resume()
    {
        Time.timeScale = 1f;
        massageText.enabled = false;
        pauseMenu.SetActive(false);
    }


    public void ResetLevel()
    {
        // timeScale survives scene loads, so each exit path sets it back to 1 before loading.
        Time.timeScale = 1f;
        massageText.enabled = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }


    public void Buy()
    {
        Time.timeScale = 1f;
        massageText.enabled = false;
        AudioListener.pause = false;
        SceneManager.LoadScene("Payment", LoadSceneMode.Single);
    }

    public void MainMenu()
    {
        Time.timeScale = 1f;
        massageText.enabled = false;
        AudioListener.pause = false;
        SceneManager.LoadScene("Menu", LoadSceneMode.Single);
    }

    public void Exit()
    {
        Time.timeScale = 1f;
        massageText.enabled = false;
        Application.Quit();
    }
}
