/*
 * Resets the example host and opens a scene from freshly seeded PlayerPrefs. Start destroys the
 * objects that outlive scene loads, points PlayerPrefs at a new temporary file, restores time
 * scale and audio pause, clears recorded errors and runs one frame. The remaining members are thin
 * lookups over HostLoop and GameObject.Find.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Starts a scene of the example host from clean saved data, as the game starts.</summary>
static class Play
{
    static bool registered;

    public static void Start(string scene, params (string key, int value)[] saved)
    {
        // Scenes are registered only once per process, guarded by the static flag.
        if (!registered) { Scenes.RegisterAll(); registered = true; }
        // These three objects survive scene loads, so they are destroyed and one step completes
        // that destruction before the new scene creates fresh ones.
        GameObject[] lasting = new[] { "GameManager", "Music", "Sound Effects" }.Select(GameObject.Find).Where(g => g).ToArray();
        foreach (GameObject old in lasting) Object.Destroy(old);
        if (lasting.Length > 0) HostLoop.Step();
        // Each start uses a new temporary file, so values saved in one test never reach the next.
        PlayerPrefs.path = Path.GetTempFileName();
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        Time.timeScale = 1f;
        AudioListener.pause = false;
        HostLoop.Errors.Clear();
        HostLoop.Start(scene);
        // One step runs the new scene's first frame before the caller inspects it.
        HostLoop.Step();
    }

    /// <summary>Steps frames until the condition holds, at most max of them.</summary>
    public static void Until(System.Func<bool> condition, int max = 600)
    {
        // The condition is tested before each step, so no frame runs if it already holds, and the
        // final assert fails when max steps pass without it.
        for (int i = 0; i < max && !condition(); i++) HostLoop.Step();
        Xunit.Assert.True(condition());
    }

    public static string Scene => HostLoop.activeScene.name;

    public static GameObject Obj(string name) => GameObject.Find(name);

    public static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
}
