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
        Transform crosshair = Play.Obj("Crosshair").transform;
        Play.Find<RightJoystick>().direction = new Vector3(1f, 0f, 0f);
        HostLoop.Frames(2);
        Assert.Equal(2f * GameManager.Instance.aimSensitivity, crosshair.localPosition.x, 3);
        Play.Find<RightJoystick>().direction = Vector3.zero;

        GameObject enemy = GameObject.FindGameObjectsWithTag("Enemy Vehicle").OrderBy(e => e.transform.position.x).Last();
        Vector3 view = Camera.main.WorldToViewportPoint(enemy.transform.position);
        crosshair.localPosition = new Vector3((view.x - 0.5f) * Screen.width, (view.y - 0.5f) * Screen.height, 0f);
        HostLoop.Frames(30);
        var health = enemy.GetComponent<EnemyCarHealthController>();
        Assert.InRange(health.currentHealth, 1, 90);
        Assert.True(enemy.transform.Find("Floating Healthbar Canvas").GetComponent<Canvas>().enabled);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void LeftJoystickDrivesAndTheDetectorSeesTheRoadAhead()
    {
        Play.Start("Endless");
        Play.Find<LeftJoystick>().direction = new Vector3(-0.5f, 1f, 0f);
        Play.Obj("WayPoint").transform.position += new Vector3(5f, 0f, 0f);
        HostLoop.Step();
        var drive = Play.Find<VehicleMobileInput>();
        Assert.Equal(-0.5f, drive.Horizontal);
        Assert.Equal(1f, drive.Vertical);
        Assert.Equal("Front", Debug.log.Last());
    }
}
