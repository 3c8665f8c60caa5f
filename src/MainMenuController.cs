/*
 * Sets up the main menu on entry: shows the coin count, restores global audio, starts menu music
 * and, the first time through, blinks the settings button. The mode buttons record the chosen mode
 * in the GameManager before loading its scene. The share button opens an Android share sheet
 * through a coroutine guarded by isProcessing, which clears once the app has focus again.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    [SerializeField] private RectTransform mainMenu;
    [SerializeField] private Image settingButton;
    [SerializeField] private Text coinCountText;
    [SerializeField] private float easeDuration;
    [SerializeField] private Ease easeType;

    private bool isFocus;
    private bool isProcessing;

    void Start()
    {
        coinCountText.text = GameManager.Instance.coinCount.ToString();
        
        // AudioListener pause and volume are static and outlive scene loads, so both are reset
        // here.
        AudioListener.pause = false;

        AudioListener.volume = 1;

        if (GameManager.Instance.soundMusicController)
        {
            GameManager.Instance.soundMusicController.PlayMusic(0, true);
        }

        GameManager.Instance.lastMenuName = "MainMenu";

        //Start setting button blink animation one time
        if (GameManager.Instance.gameStarted == false)
        {
            // Fades the button alpha to 0 and back in 0.3 s steps; gameStarted is set afterwards,
            // so the blink starts only while the flag is false on entry.
            DOTween.ToAlpha(() => settingButton.color, color => settingButton.color = color, 0f, 0.3f)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.Linear)
                .SetLoops(20);

            GameManager.Instance.gameStarted = true;
        }
    }

    public void OnSelectScoreModButton()
    {
        ButtonSoundEffect();
        // gameModNum 2 pairs with the Endless type, and 1 with Mission.
        GameManager.Instance.gameModNum = 2;
        GameManager.Instance.gameType = "Endless";
        SceneManager.LoadScene("Endless");       
    }

    public void OnSelectMissionModButton()
    {
        ButtonSoundEffect();
        GameManager.Instance.gameModNum = 1;
        GameManager.Instance.gameType = "Mission";
        SceneManager.LoadScene("Mission");
    }

    public void OnSelectShopButton()
    {
        ButtonSoundEffect();
        SceneManager.LoadScene("ShopMenu");
    }

    public void OnSelectGarageButton()
    {
        ButtonSoundEffect();
        SceneManager.LoadScene("Garage");
    }

    private void OnApplicationFocus(bool focus)
    {
        // The share coroutine reads isFocus to tell when the user is back from the share sheet.
        isFocus = focus;
    }

    public void ShareLinkButton()
    {
        ButtonSoundEffect();
        // isProcessing blocks a second share sheet while one is open.
        if (!isProcessing)
        {
            StartCoroutine(ShareLinkInAnroid());
        }
    }

    public IEnumerator ShareLinkInAnroid()
    {
        string subject = "بازی مدافعان 1";
        string body = "یکی از بهترین بازی هایی که تا حالا دیدم!" + "\n" +
                      "برای نصب بازی لینک زیر را انتخاب کن" + "\n" +
                      "https://cafebazaar.ir/app/com.ObnoRo.Modafean1";

        isProcessing = true;

        // Android calls are skipped in the editor, where only the focus wait and the flag reset
        // run.
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            // Builds a plain-text ACTION_SEND intent with subject and body extras, wraps it in a
            // chooser with a title, and starts it from Unity's current activity.
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
            AndroidJavaObject unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").

            GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject,
                "لینک بازی را با دوستانتان به اشتراک بگزارید");
            unityActivity.Call("startActivity", chooser);
            // The chooser opens after this call returns; its taking focus marks it open.
            yield return new WaitUntil(() => !isFocus);
        }

        yield return new WaitUntil(() => isFocus);


        isProcessing = false;
    }

    public void ButtonSoundEffect()
    {
        if (GameManager.Instance.soundEffectController)
        {
            GameManager.Instance.soundEffectController.PlayButtonSoundEffect(0);
        }
    }
}
