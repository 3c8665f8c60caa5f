// Stand-in for Unity's scene manager: scenes are the builders the host registers with HostLoop.RegisterScene;
// a load takes effect at the end of the frame, and LoadSceneAsync advances its progress with frames.
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly string scene;
        public float progress { get; private set; }
        public bool isDone { get; private set; }

        internal AsyncOperation(string scene) { this.scene = scene; }

        /// <summary>Called once a frame: loading reaches 0.9 in three frames, then the scene is switched in.</summary>
        internal void Advance()
        {
            if (progress < 0.9f) { progress = System.Math.Min(0.9f, progress + 0.3f); return; }
            HostLoop.loads.Remove(this);
            progress = 1f;
            isDone = true;
            HostLoop.RequestLoad(scene);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => HostLoop.activeScene;

        static bool Known(string name)
        {
            if (HostLoop.SceneIndex(name) >= 0) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (Known(name)) HostLoop.RequestLoad(name);
        }

        public static void LoadScene(int buildIndex) => LoadScene(HostLoop.SceneName(buildIndex) ?? "#" + buildIndex);

        public static AsyncOperation LoadSceneAsync(string name)
        {
            if (!Known(name)) return null;
            var op = new AsyncOperation(name);
            HostLoop.loads.Add(op);
            return op;
        }
    }
}
