/*
 * Checks the player's guns: the right joystick moving the crosshair and turret, the gunner's
 * machine gun, the third-person gun's bullets and boxes, where its impacts land, holding fire when
 * a person blocks the line, auto-shoot aim, and left-joystick steering. Stick values go in as text
 * through Scenes.Run, and AimAtEnemy sets the crosshair onto the enemy farthest along x from its
 * viewport point.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GunTests
{
    [Fact]
    public void JoystickAimsTheCrosshairAndTheTurretShootsTheEnemyUnderIt()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        Transform crosshair = Play.Obj("Crosshair").transform, turret = Play.Obj("Turret").transform;
        Quaternion ahead = turret.rotation;
        GameObject enemy = GameObject.FindGameObjectsWithTag("Enemy Vehicle").OrderBy(e => e.transform.position.x).Last();
        Vector3 view = Camera.main.WorldToViewportPoint(enemy.transform.position);
        // Ten frames of the stick move the crosshair onto the enemy.
        Vector3 push = new Vector3((view.x - 0.5f) * Screen.width, (view.y - 0.5f) * Screen.height, 0f) / (10f * GameManager.Instance.aimSensitivity);
        // Invariant formatting keeps the decimal point a dot in any culture, so the comma only
        // separates x from y.
        Scenes.Run(System.FormattableString.Invariant($"Right Joystick.direction:{push.x},{push.y}"));
        HostLoop.Frames(9);
        Scenes.Run("Right Joystick.direction:0,0");
        Assert.Equal(push.x * 10f * GameManager.Instance.aimSensitivity, crosshair.localPosition.x, 2);
        HostLoop.Frames(30);
        // The turret must have turned, and the enemy must be hit but alive, with health between 1
        // and 90 and its floating health bar shown.
        Assert.NotEqual(ahead, turret.rotation);
        var health = enemy.GetComponent<EnemyCarHealthController>();
        Assert.InRange(health.currentHealth, 1, 90);
        Assert.True(enemy.transform.Find("Floating Healthbar Canvas").GetComponent<Canvas>().enabled);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void LeftJoystickDrivesTheMissionCarAndTheDetectorSeesTheRoadAhead()
    {
        Play.Start("Level 01");
        // A stick at -0.5, 1 means forward and to the left, so the car must gain z and turn its
        // forward towards negative x.
        Scenes.Run("Left Joystick.direction:-0.5,1");
        HostLoop.Frames(60);
        Transform car = GameManager.Instance.player.transform;
        Assert.True(car.position.z > 1f);
        Assert.True(car.forward.x < -0.05f);

        Play.Start("Endless");
        Play.Obj("WayPoint").transform.position += new Vector3(5f, 0f, 0f);
        HostLoop.Step();
        Assert.Equal("Front", Debug.log.Last());
    }

    static GameObject AimAtEnemy()
    {
        GameObject enemy = GameObject.FindGameObjectsWithTag("Enemy Vehicle").OrderBy(e => e.transform.position.x).Last();
        Vector3 view = Camera.main.WorldToViewportPoint(enemy.transform.position);
        // The crosshair's local origin is taken as the screen centre, so viewport 0.5 maps to 0.
        Play.Obj("Crosshair").transform.localPosition = new Vector3((view.x - 0.5f) * Screen.width, (view.y - 0.5f) * Screen.height, 0f);
        return enemy;
    }

    [Fact]
    public void GunnersMachineGunHitsTheEnemyAndDropsWhenTheCarExplodes()
    {
        Play.Start("Level 01", ("healthPackageCount", 1));
        HostLoop.Frames(3);
        GameObject enemy = AimAtEnemy();
        HostLoop.Frames(30);
        Assert.InRange(enemy.GetComponent<EnemyCarHealthController>().currentHealth, 1, 90);

        // With one package, 1000 damage destroys the player car, and the gunner's gun must be
        // unparented from it.
        Play.Find<PlayerCarHealthController>().Damage(1000);
        Assert.Null(Play.Find<PlayerMachineGunController>().transform.parent);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void ThirdPersonGunSpendsBulletsAndReloadsFromABox()
    {
        Play.Start("Level 0", ("bulletPackageCount", 2));
        // Three bullets a box with two boxes: 60 frames of fire spend the loaded three and reload
        // from one box, leaving one.
        GameManager.Instance.eachPackageBulletCount = 3;
        HostLoop.Frames(3);
        GameManager.Instance.currentBullet = 3;
        Transform crosshair = Play.Obj("Crosshair").transform;
        float x = crosshair.localPosition.x;
        Scenes.Run("Right Joystick.direction:1,0");
        Scenes.Run("Right Joystick.direction:0,0");
        Assert.True(crosshair.localPosition.x > x);
        AimAtEnemy();
        Scenes.Run("TPS Gun.ShootButtonDown");
        HostLoop.Frames(60);
        Assert.Equal(1, GameManager.Instance.bulletPackageCount);
        Assert.Equal("Bullet Box = 1", Play.Text("Bullet Box Count Text"));

        // The last box spent, the gun stops firing.
        GameObject enemy = AimAtEnemy();
        HostLoop.Frames(60);
        var health = enemy.GetComponent<EnemyCarHealthController>();
        // left is read after the second burst, so the third burst, with no bullets and no boxes,
        // must not lower it.
        int left = health.currentHealth;
        AimAtEnemy();
        HostLoop.Frames(60);
        Assert.Equal(0, GameManager.Instance.bulletPackageCount);
        Assert.Equal(0, GameManager.Instance.currentBullet);
        Assert.Equal(left, health.currentHealth);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void ThirdPersonGunMarksTheCarItHitAndSparesItWhenAManStandsInFront()
    {
        Play.Start("Level 0");
        HostLoop.Frames(3);
        var gun = Play.Find<MachineGunTpsPlayerController>();
        GameObject enemy = AimAtEnemy();
        // The car crosses the line of fire within one frame of several physics steps.
        enemy.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        enemy.GetComponent<Rigidbody>().velocity = new Vector3(300f, 0f, 0f);
        gun.GetComponent<MachineGunUserInput>().ShootButtonDown();
        HostLoop.Step(0.05f);
        GameObject impact = Play.Find<PoolManager>().bulletImpactList.First(i => i.activeSelf);
        // The impact must end up parented to the car it hit.
        Assert.Same(enemy.transform, impact.transform.parent);

        Play.Start("Level 0");
        HostLoop.Frames(3);
        gun = Play.Find<MachineGunTpsPlayerController>();
        var health = AimAtEnemy().GetComponent<EnemyCarHealthController>();
        gun.GetComponent<MachineGunUserInput>().ShootButtonDown();
        HostLoop.Frames(5);
        gun.GetComponent<MachineGunUserInput>().ShootButtonUp();
        HostLoop.Frames(15);
        Assert.True(health.currentHealth < 100);
        AimAtEnemy();
        Ray ray = Camera.main.ScreenPointToRay(Play.Obj("Crosshair").transform.position);
        // A man tagged Enemy Character with a unit box collider stands 5 units along the crosshair
        // ray, between camera and car; 30 frames of fire must leave the car's health unchanged.
        GameObject man = new GameObject("Man") { tag = "Enemy Character" };
        man.AddComponent<BoxCollider>();
        man.transform.position = ray.GetPoint(5f);
        int before = health.currentHealth;
        gun.GetComponent<MachineGunUserInput>().ShootButtonDown();
        HostLoop.Frames(30);
        Assert.Equal(before, health.currentHealth);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void ThirdPersonAutoShootTurnsTheGunThroughTheCrosshair()
    {
        Play.Start("Level 0");
        var gun = Play.Find<MachineGunTpsPlayerController>();
        gun.autoShoot = true;
        GameManager.Instance.player.transform.position = new Vector3(500f, 0f, 0f);
        HostLoop.Frames(3);
        Ray ray = Camera.main.ScreenPointToRay(Play.Obj("Crosshair").transform.position);
        Vector3 aim = ray.GetPoint(gun.rayLength) - gun.gun.transform.position;
        // With autoShoot on, the gun must point within 2 degrees of the crosshair ray's point at
        // rayLength.
        Assert.True(Vector3.Angle(aim, gun.gun.transform.forward) < 2f);
    }
}
