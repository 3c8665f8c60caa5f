/*
 * Plays the Level 01 and Endless scenes frame by frame to check the player car's health packages
 * and explosion, touch steering, the enemy AI's driving, braking and swerving, the lose conditions
 * and enemy waves. Every test begins with Play.Start, some passing name and value pairs such as a
 * package count, then moves objects by hand, advances HostLoop frames and asserts on GameManager
 * fields, HUD texts and scene objects.
 */
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CarTests
{
    [Fact]
    public void PlayerCarSpendsPackagesOnDamageAndExplodesOnTheLast()
    {
        Play.Start("Level 01", ("healthPackageCount", 2));
        GameManager.Instance.gameType = "Mission"; // set by the main menu's mission button
        var health = Play.Find<PlayerCarHealthController>();
        // The test expects a package to hold 100 health: 60 damage leaves 40 on the inbox slider,
        // and the next 60 runs past zero, spending one of the two packages and refilling health to
        // 100.
        health.Damage(60);
        Assert.Equal(40f, GameManager.Instance.hudController.inboxHealthCountSlider.value);
        health.Damage(60);
        Assert.Equal(1, GameManager.Instance.healthPackageCount);
        Assert.Equal(100, GameManager.Instance.currentHealth);
        Assert.Equal("1", Play.Text("HealthBoxCountText"));

        // With one package left, 100 damage spends it, and the car must pause its
        // VehicleController, play the Fire particles and show the gunner ragdoll.
        health.Damage(100);
        Assert.Equal(0, GameManager.Instance.healthPackageCount);
        Assert.True(health.GetComponent<VehicleController>().paused);
        Assert.True(health.transform.Find("Fire").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Play.Obj("Gunner Ragdoll").activeSelf);
        // A hit after the explosion must leave the package count at zero, not below it.
        health.Damage(100);
        Assert.Equal(0, GameManager.Instance.healthPackageCount);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void EndlessCarDrivesOnByItselfAndSteersWithTheTouchButtons()
    {
        Play.Start("Endless");
        GameObject player = GameManager.Instance.player;
        HostLoop.Frames(60);
        Assert.InRange(player.transform.position.z, 1f, 10f);
        Scenes.Run(player.name + ".LeftButtonPress");
        HostLoop.Frames(30);
        Scenes.Run(player.name + ".LeftButtonRelease");
        Assert.True(player.transform.forward.x < -0.1f);
        Assert.True(player.transform.position.x < 0f);
        // No frame runs after the release, so the front-left wheel mesh must still show a full
        // 35-degree left steer, as GetWorldPose turns the wheel's rotation by its steer angle.
        Assert.True(Quaternion.Angle(player.transform.Find("FL Wheel").rotation * Quaternion.Euler(0f, -35f, 0f), player.transform.Find("FL Wheel Mesh").rotation) < 1f);

        GameManager.Instance.healthPackageCount = 1;
        // With one package, the huge damage spends it and destroys the car; after one step every
        // wheel must have lost its motor torque.
        player.GetComponent<PlayerCarHealthController>().Damage(100000);
        HostLoop.Step();
        Assert.All(player.GetComponentsInChildren<WheelCollider>(), wheel => Assert.Equal(0f, wheel.motorTorque));
    }

    [Fact]
    public void EnemyCarDrivesToTheWaypointBrakesInABreakZoneAndSteersAroundABlock()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        GameObject car = Play.Obj("Enemy Car C(Clone)");
        var ai = car.GetComponent<EnemyCarAiController>();
        // Reaching z 190 with x still under 4 checks that the car drives up the road without
        // drifting far to the side.
        Play.Until(() => car.transform.position.z > 190f);
        Assert.True(car.transform.position.x < 4f);
        // This speed is the baseline; 30 frames after braking starts it must be more than 5 lower.
        float speed = car.GetComponent<Rigidbody>().velocity.magnitude;
        Play.Until(() => ai.isBraking, 120);
        Vector3 zone = car.transform.position;
        HostLoop.Frames(30);
        Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude < speed - 5f);
        Play.Until(() => !ai.isBraking, 120);

        Transform block = Play.Obj("Road Block").transform;
        // A block 3.5 units straight ahead must make the AI swerve within 10 frames; a positive
        // steer angle turns the car right, so its forward gains positive x.
        block.position = car.transform.position + car.transform.forward * 3.5f;
        HostLoop.Frames(10);
        Assert.True(ai.avoidObstacle);
        Assert.True(ai.FlWheelCollider.steerAngle > 10f);
        HostLoop.Frames(30);
        Assert.True(car.transform.forward.x > 0.01f);

        // Driving into a break zone again brakes the car again, and it drives on after it.
        car.transform.position = zone + new Vector3(0f, 0f, 20f);
        // One step 20 units past the zone comes first, so the car is outside the zone before being
        // put back where it braked.
        HostLoop.Step();
        car.transform.position = zone;
        Play.Until(() => ai.isBraking, 10);
        Play.Until(() => !ai.isBraking, 120);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void EndlessLosesWhenThePlayerStaysOffTheRoad()
    {
        Play.Start("Endless");
        // x 10 lies off the road; two frames must flag it, and 360 more frames there must end the
        // game with lose index 9.
        GameManager.Instance.player.transform.position = new Vector3(10f, 0f, 30f);
        HostLoop.Frames(2);
        Assert.True(GameManager.Instance.playerOutOffRoad);
        HostLoop.Frames(60 * 6);
        Assert.True(GameManager.Instance.gameLose);
        Assert.Equal(9, GameManager.Instance.gameLoseIndex);
    }

    [Fact]
    public void EndlessLosesWhenThePlayerCarRollsOver()
    {
        Play.Start("Endless");
        GameManager.Instance.player.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
        HostLoop.Frames(2);
        Assert.True(GameManager.Instance.upsideDown);
        Assert.Equal(6, GameManager.Instance.gameLoseIndex);
    }

    [Fact]
    public void EnemyCarExplodesOnceAndIsCountedOnTheHud()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        GameObject enemy = GameObject.FindGameObjectsWithTag("Enemy Vehicle").First();
        var health = enemy.GetComponent<EnemyCarHealthController>();
        // Three hits of 60 take the enemy past its 100 health; the first must leave 40 on its
        // floating bar, and the explosion must retag the car and be counted just once.
        health.Damage(60);
        Assert.Equal(40f, enemy.transform.Find("Floating Healthbar Canvas/Slider").GetComponent<Slider>().value);
        health.Damage(60);
        health.Damage(60);
        Assert.Equal("Exploded", enemy.tag);
        Assert.True(enemy.GetComponent<EnemyCarAiController>().exploded);
        Assert.True(enemy.transform.Find("Audio Sources/Explosion").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, GameManager.Instance.enemyVehicleExplodedCount);
        Assert.Equal(9, GameManager.Instance.remaindedEnemyVehicle);
        Assert.Equal("1", Play.Text("EnemyVehicleExplodedCountText"));

        // The exploded car no longer carries the Enemy Vehicle tag, so this finds a different car,
        // moved 3 units along z from the wreck.
        GameObject other = GameObject.FindGameObjectWithTag("Enemy Vehicle");
        other.transform.position = enemy.transform.position + new Vector3(0f, 0f, 3f);
        HostLoop.Frames(2);
        Assert.True(EZCameraShake.CameraShaker.Instance.Strength > 0f);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void DestroyingAWaveLetsTheNextSectionBringANewOne()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy Vehicle"))
            enemy.GetComponent<EnemyCarHealthController>().Damage(100);
        HostLoop.Step();
        // After one step the wave must be gone and its destroyed counter reset, so moving the
        // player to z 250 can bring a new wave of three cars.
        Assert.Equal(0, GameManager.Instance.onRoadEnemyDestroyedCount);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy Vehicle"));

        GameManager.Instance.player.transform.position = new Vector3(0f, 0f, 250f);
        HostLoop.Frames(3);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy Vehicle").Length);
        Assert.Equal(7, GameManager.Instance.remaindedEnemyVehicle);
    }

    [Fact]
    public void MissionLosesAfterDrivingTheWrongWay()
    {
        Play.Start("Level 01");
        Vector3 marker = Camera.main.WorldToViewportPoint(Play.Obj("Other Player Marker").transform.position);
        Assert.InRange(marker.x, 0f, 1f);
        Assert.InRange(marker.y, 0f, 1f);
        Transform car = GameManager.Instance.player.transform;
        // Yawed 180 degrees the car faces against the road, and one step must show the Wrong Way
        // text.
        car.rotation = Quaternion.Euler(0f, 180f, 0f);
        HostLoop.Step();
        Assert.Equal("Wrong Way", Play.Text("Comment Text Field"));
        // Turning back within the grace time clears the warning and the game goes on.
        HostLoop.Frames(60);
        car.rotation = Quaternion.identity;
        HostLoop.Frames(60 * 4);
        Assert.False(GameManager.Instance.gameLose);

        car.rotation = Quaternion.Euler(0f, 180f, 0f);
        HostLoop.Frames(60 * 4);
        Assert.True(GameManager.Instance.gameLose);
        Assert.Equal(1, GameManager.Instance.gameLoseIndex);
    }

    [Fact]
    public void FarEnemyChasesAndTheEscaperTracksTheRoad()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        Assert.True(Play.Find<EnemyCarAiChaseController>().GetComponent<EnemyCarAiController>().chase);
        Assert.NotNull(Play.Find<EnemyCarAiEscapeController>().FindClosestEnemy(0f, 500f));
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void CrashingIntoAWreckOrARoadBlockSpendsAPackageAndLoses()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        GameObject enemy = GameObject.FindGameObjectsWithTag("Enemy Vehicle").First();
        enemy.GetComponent<EnemyCarHealthController>().Damage(100);
        // The player placed 3 units back along z from a wreck crashes within two frames, which
        // must leave 9 packages and set lose index 7.
        GameManager.Instance.player.transform.position = enemy.transform.position + new Vector3(0f, 0f, -3f);
        HostLoop.Frames(2);
        Assert.Equal(9, GameManager.Instance.healthPackageCount);
        Assert.True(GameManager.Instance.accidentWithEnemy);
        Assert.Equal(7, GameManager.Instance.gameLoseIndex);

        Play.Start("Endless");
        GameManager.Instance.player.transform.position = Play.Obj("Road Block").transform.position + new Vector3(0f, 0f, -2.5f);
        HostLoop.Frames(2);
        Assert.Equal(9, GameManager.Instance.healthPackageCount);
        Assert.True(GameManager.Instance.accidentWithObstacle);
    }
}
