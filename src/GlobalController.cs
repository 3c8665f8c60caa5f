/*
 * Holds the level selection state: Awake loads the saved star count of each level at each
 * difficulty and the WinLevel flags that open the next level. ActivationState tells whether the
 * full game is activated; nothing here sets it, so it stays false and the later levels lead to
 * the Payment scene.
 */
using UnityEngine;

public class GlobalController : MonoBehaviour
{
    /// <summary>
    /// Awake overwrites any value set in the Inspector. A key that was never stored reads as 0, so
    /// an unplayed level at any difficulty shows 0 stars.
    /// </summary>
    public int Level1StarsEasy, Level1StarsMedium, Level1StarsHard;
    public int Level2StarsEasy, Level2StarsMedium, Level2StarsHard;
    public int Level3StarsEasy, Level3StarsMedium, Level3StarsHard;
    public int Level4StarsEasy, Level4StarsMedium, Level4StarsHard;
    public int Level5StarsEasy, Level5StarsMedium, Level5StarsHard;
    public int Level6StarsEasy, Level6StarsMedium, Level6StarsHard;
    public int Level7StarsEasy, Level7StarsMedium, Level7StarsHard;
    public int Level8StarsEasy, Level8StarsMedium, Level8StarsHard;

    /// <summary>
    /// Each flag is true only when its key holds exactly 1. A missing key or any other number gives
    /// false.
    /// </summary>
    public bool WinLevel1, WinLevel2, WinLevel3, WinLevel4, WinLevel5, WinLevel6, WinLevel7;

    /// <summary>
    /// The setter is private, so only code inside this class could change it. Other scripts can
    /// only read it.
    /// </summary>
    public bool ActivationState { get; private set; }

    /// <summary>
    /// The values are read once, when this instance wakes. Later writes to PlayerPrefs are not seen
    /// here until a new instance runs Awake.
    /// </summary>
    void Awake()
    {
        Level1StarsEasy = PlayerPrefs.GetInt("Level1StarsEasy");
        Level1StarsMedium = PlayerPrefs.GetInt("Level1StarsMedium");
        Level1StarsHard = PlayerPrefs.GetInt("Level1StarsHard");
        Level2StarsEasy = PlayerPrefs.GetInt("Level2StarsEasy");
        Level2StarsMedium = PlayerPrefs.GetInt("Level2StarsMedium");
        Level2StarsHard = PlayerPrefs.GetInt("Level2StarsHard");
        Level3StarsEasy = PlayerPrefs.GetInt("Level3StarsEasy");
        Level3StarsMedium = PlayerPrefs.GetInt("Level3StarsMedium");
        Level3StarsHard = PlayerPrefs.GetInt("Level3StarsHard");
        Level4StarsEasy = PlayerPrefs.GetInt("Level4StarsEasy");
        Level4StarsMedium = PlayerPrefs.GetInt("Level4StarsMedium");
        Level4StarsHard = PlayerPrefs.GetInt("Level4StarsHard");
        Level5StarsEasy = PlayerPrefs.GetInt("Level5StarsEasy");
        Level5StarsMedium = PlayerPrefs.GetInt("Level5StarsMedium");
        Level5StarsHard = PlayerPrefs.GetInt("Level5StarsHard");
        Level6StarsEasy = PlayerPrefs.GetInt("Level6StarsEasy");
        Level6StarsMedium = PlayerPrefs.GetInt("Level6StarsMedium");
        Level6StarsHard = PlayerPrefs.GetInt("Level6StarsHard");
        Level7StarsEasy = PlayerPrefs.GetInt("Level7StarsEasy");
        Level7StarsMedium = PlayerPrefs.GetInt("Level7StarsMedium");
        Level7StarsHard = PlayerPrefs.GetInt("Level7StarsHard");
        Level8StarsEasy = PlayerPrefs.GetInt("Level8StarsEasy");
        Level8StarsMedium = PlayerPrefs.GetInt("Level8StarsMedium");
        Level8StarsHard = PlayerPrefs.GetInt("Level8StarsHard");

        WinLevel1 = PlayerPrefs.GetInt("WinLevel1") == 1;
        WinLevel2 = PlayerPrefs.GetInt("WinLevel2") == 1;
        WinLevel3 = PlayerPrefs.GetInt("WinLevel3") == 1;
        WinLevel4 = PlayerPrefs.GetInt("WinLevel4") == 1;
        WinLevel5 = PlayerPrefs.GetInt("WinLevel5") == 1;
        WinLevel6 = PlayerPrefs.GetInt("WinLevel6") == 1;
        WinLevel7 = PlayerPrefs.GetInt("WinLevel7") == 1;
    }
}
