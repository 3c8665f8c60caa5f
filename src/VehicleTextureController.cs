/*
 * Gives each car one random texture from vehicleTextures across all its renderers, except in the
 * scene named Level 10.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VehicleTextureController : MonoBehaviour
{
    public Texture2D[] vehicleTextures;
    public MeshRenderer[] vehicleRenderers;

    private int textureIndex;

    private string levelName;

    void Awake()
    {
        levelName = SceneManager.GetActiveScene().name;
    }

    void Start()
    {
        if (levelName == "Level 10")
        {
            return;
        }
        else
        {
            // The integer Range excludes its upper bound, so the index is valid when the array is
            // not empty.
            textureIndex = Random.Range(0, vehicleTextures.Length);

            foreach (MeshRenderer renderer in vehicleRenderers)
            {
                // Reading renderer.material gives each renderer its own material copy, so other
                // cars keep their paint.
                renderer.material.mainTexture = vehicleTextures[textureIndex];
            }
        }
    }
}
