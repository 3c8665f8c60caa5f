using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PeopleTests
{
    [Fact]
    public void GunPostShootsTheSoldierIntoACorpseThatKeepsHisOutfit()
    {
        Play.Start("Level 01");
        GameObject soldier = Play.Obj("Enemy Soldier");
        soldier.GetComponent<EnemyStyleController>().MetalHat = true;
        Scenes.Run("Gun Post.ShootButtonDown");
        HostLoop.Frames(12);
        int shots = (int)Play.Obj("Bullet Magazine Slider").GetComponent<Slider>().value;
        var health = soldier.GetComponent<MachineGunEnemyHealthController>();
        Assert.InRange(shots, 1, 3);
        Assert.Equal(100 - 25 * shots, health.currentHealth);
        HostLoop.Frames(60);
        Assert.True(health.death);
        Assert.False(soldier.activeSelf);
        GameObject corpse = GameObject.FindGameObjectWithTag("Enemy");
        Assert.StartsWith("Soldier Corpse", corpse.name);
        Assert.True(corpse.GetComponent<DeathStyleManager>().metalHat.enabled);
        Assert.Same(soldier.GetComponent<EnemyStyleController>().CharBody.material.mainTexture, corpse.GetComponent<DeathStyleManager>().CharBody.material.mainTexture);
        Assert.Equal(soldier.transform.position, corpse.transform.position);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void VillagerWalksIntoTheBlastAndHisCorpseSettlesOnTheGround()
    {
        Play.Start("Level 01");
        GameObject villager = Play.Obj("Villager");
        Texture look = villager.GetComponent<StyleManager>().CharBody.material.mainTexture;
        Assert.True(villager.GetComponent<Animator>().GetBool("Walk Usual"));
        HostLoop.Frames(60);
        Assert.True(villager.transform.position.z > 4f);
        Play.Until(() => !Play.Obj("Villager"), 120);
        var corpse = (DeathStyleManager)Assert.Single(Object.FindObjectsOfType(typeof(DeathStyleManager)));
        Assert.Same(look, corpse.CharBody.material.mainTexture);
        HostLoop.Frames(70);
        Assert.True(corpse.GetComponent<RogdollController>().grounded);
        Assert.True(corpse.GetComponent<Rigidbody>().isKinematic);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void RunnerHeadsForThePlayer()
    {
        Play.Start("Level 01");
        Transform runner = Play.Obj("Enemy Runner").transform;
        float Bearing() => Vector3.Angle(runner.forward, GameManager.Instance.player.transform.position - runner.position);
        float before = Bearing();
        HostLoop.Frames(60);
        Assert.True(Bearing() < before - 10f);
    }
}
