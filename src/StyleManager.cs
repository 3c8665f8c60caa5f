/*
 * Dresses a bystander once at Start. One texture goes on the body, headwear, glasses and backpack,
 * and each accessory and weapon renderer is shown or hidden from its flag. Flags changed after
 * Start do not change what is shown. NonePlayerAnimationManager copies CharTextureNum and the
 * flags onto the corpse when the bystander dies.
 */
using UnityEngine;

public class StyleManager : MonoBehaviour
{
    public Texture CharTexture;
    /// <summary>
    /// Not used here; the corpse's DeathStyleManager indexes its own texture array with it, so the
    /// corpse matches the live character only when that entry is the same texture as CharTexture.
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
        CharBody.material.mainTexture = CharTexture;
        amameh.material.mainTexture = CharTexture;
        clothHat.material.mainTexture = CharTexture;
        metalHat.material.mainTexture = CharTexture;
        glasses.material.mainTexture = CharTexture;
        backPack.material.mainTexture = CharTexture;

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
