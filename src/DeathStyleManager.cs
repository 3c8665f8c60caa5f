/*
 * Sets up a spawned corpse. Start tags it from the dead character's name, picks its body texture
 * by index and shows or hides each accessory and weapon. The killing script fills these public
 * fields right after Instantiate, before Start runs.
 */
using UnityEngine;

public class DeathStyleManager : MonoBehaviour
{
    public string DeathName;

    public Texture[] CharTextures;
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
        // Any other name, including one left unset, falls through to the Enemy tag.
        if (DeathName == "Player")
        {
            gameObject.tag = "Player";
        }
        else if (DeathName == "Enemy")
        {
            gameObject.tag = "Enemy";
        }
        else if (DeathName == "Other Player")
        {
            gameObject.tag = "Other Player";
        }
        else
        {
            gameObject.tag = "Enemy";
        }

        // With an empty array the prefab's own body texture stays; otherwise CharTextureNum must
        // be a valid index.
        if (CharTextures.Length != 0)
        {
            CharBody.material.mainTexture = CharTextures[CharTextureNum];
        }
        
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
