/*
 * Dresses an enemy. Start puts one texture on the body, headwear, glasses and backpack renderers.
 * Update then shows or hides each accessory and weapon from its flag every frame, so flag changes
 * appear live. EnemyHealthController copies CharTextureNum and the flags onto the corpse when the
 * enemy dies.
 */
using UnityEngine;

public class EnemyStyleController : MonoBehaviour
{
    public Texture CharTexture;
    /// <summary>
    /// Not used here; it is only passed to the corpse, which looks it up in its own texture array.
    /// </summary>
    public int CharTextureNum;

    // Materials
    public Renderer CharBody;
    public Renderer amameh;
    public Renderer clothHat;
    public Renderer metalHat;
    public Renderer glasses;
    public Renderer backPack;
    public Renderer klashinkov;
    public Renderer bazooka;
    public Renderer rPG;

    // Styles
    public bool Amameh;
    public bool ClothHat;
    public bool MetalHat;
    public bool Glasses;
    public bool BackPack;
    public bool Klashinkov;
    public bool Bazooka;
    public bool RPG;

    // Start is called before the first frame update
    void Start()
    {
        // Reading Renderer.material gives each renderer its own material instance, so only this
        // character is retextured. The weapon renderers keep their own textures.
        CharBody.material.mainTexture = CharTexture;
        amameh.material.mainTexture = CharTexture;
        clothHat.material.mainTexture = CharTexture;
        metalHat.material.mainTexture = CharTexture;
        glasses.material.mainTexture = CharTexture;
        backPack.material.mainTexture = CharTexture;
    }

    // Update is called once per frame
    void Update()
    {
        // Style
        amameh.enabled = Amameh;
        clothHat.enabled = ClothHat;
        metalHat.enabled = MetalHat;
        glasses.enabled = Glasses;
        klashinkov.enabled = Klashinkov;
        bazooka.enabled = Bazooka;
        rPG.enabled = RPG;
        backPack.enabled = BackPack;
    }
}
