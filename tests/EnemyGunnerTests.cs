/*
 * Runs the Endless scene to check that an enemy machine gunner wounds the player, that a pooled
 * bullet impact switches off after playing, that a fast crossing of the gun's line raises no
 * error, and that the killed gunner drops as a ragdoll and scores once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyGunnerTests
{
    [Fact]
    public void EnemyGunShootsThePlayerAndTheKilledGunnerScoresOnce()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        var gunner = Play.Find<EnemyMachineGunnerController>();
        HostLoop.Frames(60);
        Assert.True(GameManager.Instance.currentHealth < GameManager.Instance.eachPackageHealthCount);
        GameObject impact = Play.Find<PoolManager>().bulletImpactList.First(i => i.activeSelf);
        Play.Until(() => !impact.activeSelf, 90); // the played effect switches itself off for the next shot

        // The player crosses the gun's line within one frame of several physics steps.
        var shooter = Play.Find<MachineGunTpsEnemyController>();
        Transform player = GameManager.Instance.player.transform, muzzle = shooter.RayOriginPoint.transform;
        player.position += new Vector3(30f, 0f, 0f);
        // Moving the player 30 units aside must make canShoot false before the crossing is set up.
        Play.Until(() => !shooter.canShoot, 60);
        player.rotation = Quaternion.LookRotation(muzzle.right);
        player.position = muzzle.position + muzzle.forward * 10f;
        player.GetComponent<Rigidbody>().velocity = muzzle.right * 300f;
        HostLoop.Step(0.05f);
        Assert.Empty(HostLoop.Errors);

        gunner.Health(60);
        gunner.Health(60);
        gunner.Health(60);
        Assert.True(gunner.death);
        Assert.False(gunner.body.enabled);
        Assert.Null(gunner.rogdoll.transform.parent);
        HostLoop.Frames(30);
        Assert.Equal(200, GameManager.Instance.score);
        Assert.Empty(HostLoop.Errors);
    }
}
