/*
 * Plays Level 01 and follows its characters: a soldier shot by the gun post turns into a corpse
 * carrying his outfit, a villager's corpse comes to rest, a runner steers toward the player and
 * away from a wall, and a soldier's sideways speed is damped only on the ground. Assertions come
 * after fixed HostLoop frame counts, so they rely on the scene's simulated timing.
 */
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
        // The hat is set before shooting so the test can show that the flag carries over to the
        // corpse's DeathStyleManager.
        soldier.GetComponent<EnemyStyleController>().MetalHat = true;
        Scenes.Run("Gun Post.ShootButtonDown");
        HostLoop.Frames(12);
        int shots = (int)Play.Obj("Bullet Magazine Slider").GetComponent<Slider>().value;
        var health = soldier.GetComponent<MachineGunEnemyHealthController>();
        // The magazine slider value is read as the number of shots fired in 12 frames, and each
        // shot is expected to take 25 from 100 health: 2 shots leave 50.
        Assert.InRange(shots, 1, 3);
        Assert.Equal(100 - 25 * shots, health.currentHealth);
        HostLoop.Frames(60);
        Assert.True(health.death);
        Assert.False(soldier.activeSelf);
        GameObject corpse = GameObject.FindGameObjectWithTag("Enemy");
        Assert.StartsWith("Soldier Corpse", corpse.name);
        Assert.True(corpse.GetComponent<DeathStyleManager>().metalHat.enabled);
        // Assert.Same checks reference equality, so the corpse must use the very texture instance
        // the soldier wore.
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
        // Play.Until steps up to 120 frames until the villager object is gone, and exactly one
        // DeathStyleManager must exist afterwards.
        Play.Until(() => !Play.Obj("Villager"), 120);
        var corpse = (DeathStyleManager)Assert.Single(Object.FindObjectsOfType(typeof(DeathStyleManager)));
        Assert.Same(look, corpse.CharBody.material.mainTexture);
        HostLoop.Frames(70);
        // After 70 more frames the corpse counts as grounded and its Rigidbody is kinematic, so
        // physics no longer moves it.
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
        // Bearing is the angle between the runner's facing and the direction to the player, and
        // after 60 frames it must have shrunk by more than 10 degrees.
        Assert.True(Bearing() < before - 10f);

        // A wall caught by the right forward ray alone turns the runner to the left, away from it.
        runner.rotation = Quaternion.LookRotation(GameManager.Instance.player.transform.position - runner.position);
        Vector3 right = runner.right;
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        wall.size = new Vector3(1f, 2f, 6f);
        wall.transform.rotation = runner.rotation;
        // The wall sits 3 units to the right and 8 ahead, turned with the runner and 6 long along
        // its forward axis, so only the right-hand forward ray meets it.
        wall.transform.position = runner.position + right * 3f + runner.forward * 8f;
        HostLoop.Frames(10);
        // A negative dot product with the right vector saved earlier means the runner turned left.
        Assert.True(Vector3.Dot(runner.forward, right) < -0.01f);
    }

    [Fact]
    public void SoldierSteersOnlyWhileOnTheGround()
    {
        Play.Start("Level 01");
        GameObject soldier = Play.Obj("Enemy Soldier");
        // At y -1 the soldier counts as grounded, so a sideways speed of 3 is steered to 0 within
        // 6 frames.
        soldier.transform.position = new Vector3(0f, -1f, 50f);
        var body = soldier.GetComponent<Rigidbody>();
        body.velocity = new Vector3(3f, 0f, 0f);
        HostLoop.Frames(6);
        Assert.Equal(0f, body.velocity.x, 2);

        // Off the ground it keeps the speed it had.
        soldier.transform.position = new Vector3(0f, 3f, 50f);
        // Two frames let the soldier register that it is airborne before its velocity is set.
        HostLoop.Frames(2);
        body.velocity = new Vector3(3f, 0f, 0f);
        HostLoop.Frames(5);
        Assert.Equal(3f, body.velocity.x, 2);
    }
}
