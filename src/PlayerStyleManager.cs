/*
 * Gives a character one texture across its body and accessory renderers at Start. Each frame it
 * then mirrors the public bool flags onto the renderers' enabled state, so toggling a flag shows
 * or hides that item at once.
 */
using UnityEngine;

public class PlayerStyleManager : MonoBehaviour
{
	public Texture CharTexture;
	public int CharTextureNum;

	public Renderer CharBody; 
	public Renderer amameh; 
	public Renderer clothHat; 
	public Renderer metalHat; 
	public Renderer glasses; 
	public Renderer backPack; 

	public Renderer klashinkov; 
	public Renderer bazooka; 
	public Renderer rPG; 

	public bool Amameh; 
	public bool ClothHat;
	public bool MetalHat;
	public bool Glasses;
	public bool BackPack;

	public bool Klashinkov;
	public bool Bazooka;
	public bool RPG;

	void Start()
	{
		// Reading .material gives each renderer its own material instance, so this texture does
		// not spread to other characters that share the material. The three weapon renderers keep
		// their own textures.
		CharBody.material.mainTexture = CharTexture;
		amameh.material.mainTexture = CharTexture;
		clothHat.material.mainTexture = CharTexture;
		metalHat.material.mainTexture = CharTexture;
		glasses.material.mainTexture = CharTexture;
		backPack.material.mainTexture = CharTexture;
	}

	void Update()
	{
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
