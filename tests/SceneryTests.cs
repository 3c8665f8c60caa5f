/*
 * Covers the cut scenes, UI faders, audio and assorted roadside objects by starting scenes and
 * stepping fixed frame counts. The cut scene tests follow timed animator flags, fader alphas and
 * dialog box positions through to the next scene load. The audio tests check mixer parameters,
 * sources that persist across loads, and the AudioListener pause flag set by the level's pause
 * menu.
 */
using System.Linq;
using EVP;
using UnityEngine.Audio;
using UnityEngine;
using Xunit;

public class SceneryTests
{
    [Fact]
    public void OpeningCutSceneSpeaksFadesAndGoesToTheFirstLevel()
    {
        Play.Start("Start Scene", ("selectedVehicleIndex", 4));
        // The seeded selectedVehicleIndex 4 decides which player vehicle the opening scene spawns.
        Assert.StartsWith("Player Vehicle 4", GameObject.FindGameObjectWithTag("Player").name);
        AudioSource music = Play.Obj("Music").GetComponent<AudioSource>();
        Assert.Equal("AudioClip 1", music.clip.name);
        Animator commander = Play.Obj("Commander").GetComponent<Animator>(), soldier = Play.Obj("Soldier").GetComponent<Animator>();
        Assert.True(commander.GetBool("Speak"));
        // After 61 frames the Speak flag has moved from the commander to the soldier, and the
        // ambience clip is Radio.
        HostLoop.Frames(61);
        Assert.False(commander.GetBool("Speak"));
        Assert.True(soldier.GetBool("Speak"));
        Assert.Equal("Radio", Play.Obj("Ambience").GetComponent<AudioSource>().clip.name);
        Assert.Contains(GUI.labels, l => l.StartsWith("FPS :"));

        HostLoop.Frames(60 * 12);
        // After 720 more frames the screen fader alpha is below 1, and 300 frames after that Level
        // 01 is loaded.
        Assert.True(Play.Obj("Screen Fader").GetComponent<CanvasGroup>().alpha < 1f);
        HostLoop.Frames(60 * 5);
        Assert.Equal("Level 01", Play.Scene);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void FinalSceneRaisesAndLowersTheDialogBoxThenReturnsToTheMenu()
    {
        Play.Start("Final Scene");
        Transform box = Play.Obj("Dialog Box").transform;
        Assert.True(Play.Obj("Machine Gunner").GetComponent<Animator>().GetBool("Win"));
        HostLoop.Frames(60 * 18);
        Assert.True(Play.Obj("Fade To Menu").GetComponent<CanvasGroup>().alpha > 0.5f);
        // The dialog box is at 200 after 1080 frames and back at -200 after 780 more, and 180
        // further frames load MainMenu.
        Assert.Equal(200f, box.localPosition.y, 1);
        HostLoop.Frames(60 * 13);
        Assert.Equal(-200f, box.localPosition.y, 1);
        HostLoop.Frames(60 * 3);
        Assert.Equal("MainMenu", Play.Scene);
    }

    [Fact]
    public void FadersAndTheHintRunTheirCourse()
    {
        Play.Start("Start Scene");
        var title = Play.Find<UIFadeIn>();
        var logo = Play.Find<UIFadeOut>();
        var hint = Play.Find<TextFader>();
        // The hint's alpha is reset to 0 so the fade starts from the bottom: 90 frames reach
        // exactly 1, and 120 more bring it to 0 or below.
        hint.GetComponent<CanvasGroup>().alpha = 0f;
        hint.StartFadeInOut();
        HostLoop.Frames(90);
        Assert.Equal(1f, hint.GetComponent<CanvasGroup>().alpha);
        Assert.True(title.GetComponent<CanvasGroup>().alpha > 0.4f);
        Assert.True(logo.GetComponent<CanvasGroup>().alpha < 0.6f);
        HostLoop.Frames(120);
        Assert.True(hint.GetComponent<CanvasGroup>().alpha <= 0f);
    }

    [Fact]
    public void SoundsFollowButtonsDeathsAndThePauseMenu()
    {
        Play.Start("MainMenu");
        var levels = Play.Find<SoundController>();
        // MusicVol starts at -10, and SetSfxVolume copies SoundVolLevel into the mixer's EffectVol
        // parameter.
        Assert.Equal(-10f, levels.masterMixer.parameters["MusicVol"]);
        levels.SoundVolLevel = -20f;
        levels.SetSfxVolume();
        Assert.Equal(-20f, levels.masterMixer.parameters["EffectVol"]);
        Scenes.Run("Shop Button.OnSelectShopButton");
        Assert.Equal("ShopMenu", Play.Scene);
        Play.Start("Endless");
        HostLoop.Frames(3);
        var gunner = Play.Find<EnemyMachineGunnerController>();
        gunner.Death();
        // One step after Death lets the ragdoll's audio and the player's vocal source start
        // playing.
        HostLoop.Step();
        Assert.True(gunner.rogdoll.GetComponent<AudioSource>().isPlaying);
        Assert.True(Play.Find<PlayerMachineGunnerVocalController>().GetComponent<AudioSource>().isPlaying);
        // The in-game menu is displayed first so that the Resume Button exists when it is run.
        Play.Find<IngameMenuController>().DisplayIngameMenu();
        Scenes.Run("Resume Button.OnSelectResumeBotton");
        Assert.True(Play.Obj("Sound Effects").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void MusicAndClicksOutliveSceneLoadsAndLeavingAPausedLevelUnmutes()
    {
        Play.Start("MainMenu");
        AudioSource music = Play.Obj("Music").GetComponent<AudioSource>(), click = Play.Obj("Sound Effects").GetComponent<AudioSource>();
        Scenes.Run("Mission Button.OnSelectMissionModButton");
        Assert.Equal("Mission", Play.Scene);
        // The Sound Effects source is the same instance after the scene load, so it persists
        // across loads.
        Assert.Same(click, Play.Obj("Sound Effects").GetComponent<AudioSource>());
        Assert.True(click.isPlaying && music.isPlaying);
        Scenes.Run("Return Button.OnSelectReturnButton");
        Scenes.Run("Garage Button.OnSelectGarageButton");
        Assert.Same(music, Play.Obj("Music").GetComponent<AudioSource>());
        Assert.True(music.isPlaying);
        Scenes.Run("Return Button.OnSelectReturnButton");
        Scenes.Run("Endless Button.OnSelectScoreModButton");
        // Entering Endless stops the music that played through Mission and Garage.
        Assert.False(music.isPlaying);

        Play.Start("Level 01");
        Scenes.Run("Pause Button.PauseMenu");
        // Pausing sets AudioListener.pause, and leaving through the Menu Button loads Menu and
        // clears it.
        Assert.True(AudioListener.pause);
        Scenes.Run("Menu Button.MainMenu");
        Assert.Equal("Menu", Play.Scene);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void RoadsideParts()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        // The barrel is thrown upward and the explosion's collider stays off until it is set off.
        Assert.True(Play.Obj("Barrel").GetComponent<Rigidbody>().velocity.y > 0f);
        Assert.False(Play.Obj("Explosion").GetComponent<SphereCollider>().enabled);
        Assert.NotNull(Play.Find<VehicleTextureController>().vehicleRenderers[0].material.mainTexture);
        var ground = Play.Find<GroundMaterialManager>();
        Assert.Same(ground.groundMaterials[0], ground.GetGroundMaterial(Play.Obj("Road 0").transform.Find("Road Surface").GetComponent<BoxCollider>().sharedMaterial));
        // A PhysicMaterial that is not in the list maps to null.
        Assert.Null(ground.GetGroundMaterial(new PhysicMaterial()));
        GameObject box = Play.Obj("Military Box");
        box.GetComponent<MillitaryBoxController>().Detach();
        Assert.True(box.GetComponent<BoxCollider>().enabled && !box.GetComponent<Rigidbody>().isKinematic);

        Rigidbody car = GameManager.Instance.player.GetComponent<Rigidbody>();
        // Pressing E gives the player's car an upward speed of 6.
        Scenes.Run("key:E");
        Assert.Equal(6f, car.velocity.y, 1);
        Assert.Empty(HostLoop.Errors);
    }
}
