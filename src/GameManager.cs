/*
 * Holds the state that the scenes share. Instance creates the manager on first use and keeps it
 * across scene loads; Awake loads the lasting values from PlayerPrefs. SaveData writes them back,
 * and resetData clears one session's flags, counters and map state. Scene controllers register
 * themselves on the public fields in their Awake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared state for every scene. Other classes reach it only through Instance, and the fields are
/// public so that any controller can read and change them directly.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// This is set only by the Instance getter. Awake leaves it alone, so a GameManager placed in a
    /// scene by hand is not the one that Instance returns.
    /// </summary>
    private static GameManager instance;

    public static GameManager Instance
    {
        get
        {
            // Unity's overloaded null check is used here, so a manager that has been destroyed
            // also counts as null and a new one is built.
            if (instance == null)
            {
                GameObject go = new GameObject("GameManager");
                // AddComponent runs Awake at once on the new active object, so LoadData has
                // already filled the saved values before the component is stored and returned.
                instance = go.AddComponent<GameManager>();
                // Without this call, the manager and every counter on it would be lost on the next
                // scene load, and the next Instance call would create a fresh one.
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    // Lasting values, kept by SaveData and LoadData.
    public int coinCount;
    /// <summary>
    /// PlayerPrefs has no bool type, so SaveData and LoadData store each of these flags as the
    /// integer 1 or 0.
    /// </summary>
    public bool purchasedVehicle0, purchasedVehicle1, purchasedVehicle2, purchasedVehicle3, purchasedVehicle4, purchasedVehicle5;
    public int selectedVehicleIndex;
    public int level0Stars, level1Stars, level2Stars, level3Stars, level4Stars, level5Stars, level6Stars, level7Stars, level8Stars, level9Stars;
    public bool winLevel0, winLevel1, winLevel2, winLevel3, winLevel4, winLevel5, winLevel6, winLevel7, winLevel8;
    public int winLevelIndex;
    /// <summary>
    /// These initializers are the first-run defaults. LoadData passes the current value as the
    /// fallback, so with no saved keys the sensitivity stays 1 and each package count stays 10.
    /// </summary>
    public float aimSensitivity = 1f;
    public int healthPackageCount = 10;
    public int bulletPackageCount = 10;

    // Values of the running game.
    public string gameType;
    public int gameModNum;
    public bool gameStarted;
    public string lastMenuName;
    /// <summary>
    /// HudController.Start uses this as both the maximum and the starting value of its health
    /// slider.
    /// </summary>
    public int eachPackageHealthCount = 100;
    public int eachPackageBulletCount = 100;
    public int currentHealth;
    public int currentBullet;

    // One session's values, cleared by resetData.
    public bool gameWin;
    public bool gameLose;
    public int gameLoseIndex;
    public bool timeFinished;
    public bool upsideDown;
    public bool accidentWithEnemy;
    public bool accidentWithObstacle;
    public bool playerOutOffRoad;
    public int score;
    /// <summary>
    /// EnemyCarHealthController.Explode adds one to these two counters and takes one from
    /// remaindedEnemyVehicle. HudController.UpdateHud then shows remaindedEnemyVehicle. Because
    /// resetData sets that count to 0, any enemy count has to be written after resetData, or it is
    /// lost.
    /// </summary>
    public int enemyVehicleExplodedCount;
    public int onRoadEnemyDestroyedCount;
    public int remaindedEnemyVehicle;
    public bool canGenerateNewMap;
    public bool canRemoveMap;
    public bool newMapGenerated;
    public int generatedMapCount;
    public bool worldIsReseting;
    public Transform activeMap;
    public GameObject inactiveMap;
    public List<GameObject> onRoadEnemies = new List<GameObject>();
    public List<GameObject> onRoadVehicles = new List<GameObject>();

    // Scene objects that register themselves.
    public GameObject player;
    /// <summary>
    /// Each of these references holds whatever registered last. Sound controllers set theirs in
    /// Awake, and HudController sets hudController in Awake. Explode calls hudController only when
    /// gameType is "Mission" and endlessHudController only when it is "Endless".
    /// </summary>
    public MapGenerator mapGenerator;
    public AttackController attackController;
    public HudController hudController;
    public EndlessHudController endlessHudController;
    public SoundMusicController soundMusicController;
    public SoundEffectController soundEffectController;

    /// <summary>
    /// Stored values replace the field initializers here, before any other code reads the manager
    /// through Instance.
    /// </summary>
    void Awake()
    {
        LoadData();
    }

    /// <summary>
    /// Each lasting field is written under a key equal to its own name. Values of the running game
    /// and of one session are never saved, so they reset when the app restarts.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetInt("coinCount", coinCount);
        PlayerPrefs.SetInt("purchasedVehicle0", purchasedVehicle0 ? 1 : 0);
        PlayerPrefs.SetInt("purchasedVehicle1", purchasedVehicle1 ? 1 : 0);
        PlayerPrefs.SetInt("purchasedVehicle2", purchasedVehicle2 ? 1 : 0);
        PlayerPrefs.SetInt("purchasedVehicle3", purchasedVehicle3 ? 1 : 0);
        PlayerPrefs.SetInt("purchasedVehicle4", purchasedVehicle4 ? 1 : 0);
        PlayerPrefs.SetInt("purchasedVehicle5", purchasedVehicle5 ? 1 : 0);
        PlayerPrefs.SetInt("selectedVehicleIndex", selectedVehicleIndex);
        PlayerPrefs.SetInt("level0Stars", level0Stars);
        PlayerPrefs.SetInt("level1Stars", level1Stars);
        PlayerPrefs.SetInt("level2Stars", level2Stars);
        PlayerPrefs.SetInt("level3Stars", level3Stars);
        PlayerPrefs.SetInt("level4Stars", level4Stars);
        PlayerPrefs.SetInt("level5Stars", level5Stars);
        PlayerPrefs.SetInt("level6Stars", level6Stars);
        PlayerPrefs.SetInt("level7Stars", level7Stars);
        PlayerPrefs.SetInt("level8Stars", level8Stars);
        PlayerPrefs.SetInt("level9Stars", level9Stars);
        PlayerPrefs.SetInt("winLevel0", winLevel0 ? 1 : 0);
        PlayerPrefs.SetInt("winLevel1", winLevel1 ? 1 : 0);
        PlayerPrefs.SetInt("winLevel2", winLevel2 ? 1 : 0);
        PlayerPrefs.SetInt("winLevel3", winLevel3 ? 1 : 0);
        PlayerPrefs.SetInt("winLevel4", winLevel4 ? 1 : 0);
        PlayerPrefs.SetInt("winLevel5", winLevel5 ? 1 : 0);
        PlayerPrefs.SetInt("winLevel6", winLevel6 ? 1 : 0);
        PlayerPrefs.SetInt("winLevel7", winLevel7 ? 1 : 0);
        PlayerPrefs.SetInt("winLevel8", winLevel8 ? 1 : 0);
        PlayerPrefs.SetInt("winLevelIndex", winLevelIndex);
        PlayerPrefs.SetFloat("aimSensitivity", aimSensitivity);
        PlayerPrefs.SetInt("healthPackageCount", healthPackageCount);
        PlayerPrefs.SetInt("bulletPackageCount", bulletPackageCount);
        // Save writes the keys to storage now, instead of only when the application quits, so a
        // crash after this call keeps them.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A key that was never saved keeps the field's current value.
    /// </summary>
    public void LoadData()
    {
        // With a saved coinCount of 250 the field becomes 250, and with no key it keeps its
        // current value.
        coinCount = PlayerPrefs.GetInt("coinCount", coinCount);
        // The flag is passed in as 1 or 0 and compared with 1. A stored 1 gives true, and any
        // other stored number gives false.
        purchasedVehicle0 = PlayerPrefs.GetInt("purchasedVehicle0", purchasedVehicle0 ? 1 : 0) == 1;
        purchasedVehicle1 = PlayerPrefs.GetInt("purchasedVehicle1", purchasedVehicle1 ? 1 : 0) == 1;
        purchasedVehicle2 = PlayerPrefs.GetInt("purchasedVehicle2", purchasedVehicle2 ? 1 : 0) == 1;
        purchasedVehicle3 = PlayerPrefs.GetInt("purchasedVehicle3", purchasedVehicle3 ? 1 : 0) == 1;
        purchasedVehicle4 = PlayerPrefs.GetInt("purchasedVehicle4", purchasedVehicle4 ? 1 : 0) == 1;
        purchasedVehicle5 = PlayerPrefs.GetInt("purchasedVehicle5", purchasedVehicle5 ? 1 : 0) == 1;
        selectedVehicleIndex = PlayerPrefs.GetInt("selectedVehicleIndex", selectedVehicleIndex);
        level0Stars = PlayerPrefs.GetInt("level0Stars", level0Stars);
        level1Stars = PlayerPrefs.GetInt("level1Stars", level1Stars);
        level2Stars = PlayerPrefs.GetInt("level2Stars", level2Stars);
        level3Stars = PlayerPrefs.GetInt("level3Stars", level3Stars);
        level4Stars = PlayerPrefs.GetInt("level4Stars", level4Stars);
        level5Stars = PlayerPrefs.GetInt("level5Stars", level5Stars);
        level6Stars = PlayerPrefs.GetInt("level6Stars", level6Stars);
        level7Stars = PlayerPrefs.GetInt("level7Stars", level7Stars);
        level8Stars = PlayerPrefs.GetInt("level8Stars", level8Stars);
        level9Stars = PlayerPrefs.GetInt("level9Stars", level9Stars);
        winLevel0 = PlayerPrefs.GetInt("winLevel0", winLevel0 ? 1 : 0) == 1;
        winLevel1 = PlayerPrefs.GetInt("winLevel1", winLevel1 ? 1 : 0) == 1;
        winLevel2 = PlayerPrefs.GetInt("winLevel2", winLevel2 ? 1 : 0) == 1;
        winLevel3 = PlayerPrefs.GetInt("winLevel3", winLevel3 ? 1 : 0) == 1;
        winLevel4 = PlayerPrefs.GetInt("winLevel4", winLevel4 ? 1 : 0) == 1;
        winLevel5 = PlayerPrefs.GetInt("winLevel5", winLevel5 ? 1 : 0) == 1;
        winLevel6 = PlayerPrefs.GetInt("winLevel6", winLevel6 ? 1 : 0) == 1;
        winLevel7 = PlayerPrefs.GetInt("winLevel7", winLevel7 ? 1 : 0) == 1;
        winLevel8 = PlayerPrefs.GetInt("winLevel8", winLevel8 ? 1 : 0) == 1;
        winLevelIndex = PlayerPrefs.GetInt("winLevelIndex", winLevelIndex);
        aimSensitivity = PlayerPrefs.GetFloat("aimSensitivity", aimSensitivity);
        healthPackageCount = PlayerPrefs.GetInt("healthPackageCount", healthPackageCount);
        bulletPackageCount = PlayerPrefs.GetInt("bulletPackageCount", bulletPackageCount);
    }

    /// <summary>
    /// Only the session block is cleared. Lasting values, gameType, currentHealth, currentBullet,
    /// activeMap, inactiveMap and the registered references keep their values, and nothing here
    /// calls SaveData.
    /// </summary>
    public void resetData()
    {
        gameWin = false;
        gameLose = false;
        gameLoseIndex = 0;
        timeFinished = false;
        upsideDown = false;
        accidentWithEnemy = false;
        accidentWithObstacle = false;
        playerOutOffRoad = false;
        score = 0;
        enemyVehicleExplodedCount = 0;
        onRoadEnemyDestroyedCount = 0;
        remaindedEnemyVehicle = 0;
        canGenerateNewMap = false;
        canRemoveMap = false;
        newMapGenerated = false;
        generatedMapCount = 0;
        worldIsReseting = false;
        // Clear only empties the lists. The GameObjects that were in them stay in the scene.
        onRoadEnemies.Clear();
        onRoadVehicles.Clear();
    }
}
