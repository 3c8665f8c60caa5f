/*
 * Exercises endless road generation, where sections 250 units long are spawned with a wave of
 * enemy vehicles and the passed section is removed later. One test checks that a fifth generated
 * section shifts the world back toward the origin; another checks the camera's shift when the
 * player is far from the origin.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests
{
    [Fact]
    public void DrivingOntoTheNextSectionGeneratesRoadAndAWaveThenRemovesThePassedOne()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        // After three frames Road 0 is active, two sections exist, there are three enemy vehicles
        // and four on-road vehicles, and the WayPoint sits at 500, two sections of 250.
        Assert.Equal("Road 0", GameManager.Instance.activeMap.name);
        Assert.Equal(2, GameManager.Instance.generatedMapCount);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy Vehicle").Length);
        Assert.Equal(4, GameManager.Instance.onRoadVehicles.Count);
        Assert.Equal(500f, Play.Obj("WayPoint").transform.position.z);

        GameObject player = GameManager.Instance.player;
        // At z 240 the player is just short of the 250 boundary; Until steps until the active map
        // changes, then one more step settles it.
        player.transform.position = new Vector3(0f, 0f, 240f);
        Play.Until(() => GameManager.Instance.activeMap.name != "Road 0");
        HostLoop.Step();
        // The next section starts at 250, the generated count rises to 3, and its wave takes the
        // enemy count from 3 to 6.
        Assert.Equal(250f, GameManager.Instance.activeMap.position.z);
        Assert.Equal(3, GameManager.Instance.generatedMapCount);
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("Enemy Vehicle").Length);
        Play.Until(() => GameManager.Instance.inactiveMap);
        Assert.Same(GameManager.Instance.inactiveMap, GameObject.Find("Road 0"));
        // After 240 more frames Road 0 is gone and the World Anchor stays at 250.
        HostLoop.Frames(60 * 4);
        Assert.False(GameObject.Find("Road 0"));
        Assert.Equal(250f, Play.Obj("World Anchor").transform.position.z);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void FifthGeneratedSectionMovesTheWorldBackToTheOriginAndPlayGoesOn()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        GameObject player = GameManager.Instance.player, enemy = GameObject.FindGameObjectWithTag("Enemy Vehicle");
        player.transform.position = new Vector3(0f, 0f, 700f);
        Play.Obj("World Anchor").transform.position = new Vector3(0f, 0f, 250f); // as after one removed section
        float enemyZ = enemy.transform.position.z;
        // The generated count goes from 2 to 5 with three spawns, which resets it to 0 and shifts
        // everything back by the anchor's 250.
        for (int i = 0; i < 3; i++) { GameManager.Instance.mapGenerator.SpawnMap(); }
        HostLoop.Frames(2);
        Assert.Equal(0, GameManager.Instance.generatedMapCount);
        Assert.Equal(Vector3.zero, Play.Obj("World Anchor").transform.position);
        Assert.Equal(-250f, Play.Obj("Road 0").transform.position.z);
        // The player goes from 700 to 450, plus up to 2 units driven in two frames, the enemy
        // moves back 250 with one unit of slack, and the camera stays 8 behind.
        Assert.InRange(player.transform.position.z, 450f, 452f);
        Assert.InRange(enemy.transform.position.z, enemyZ - 250f, enemyZ - 249f);
        Assert.Equal(player.transform.position.z - 8f, Camera.main.transform.position.z, 1);
        float after = player.transform.position.z;
        HostLoop.Frames(60);
        Assert.True(player.transform.position.z > after + 1f);
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void FarFromTheOriginTheCameraShiftsTheWorldBack()
    {
        Play.Start("Level 01");
        GameManager.Instance.player.transform.position = new Vector3(0f, 0f, 1600f);
        HostLoop.Frames(2);
        // Past the limit at z 1600 the player is moved back near 0 and Road 0 to -1600.
        Assert.InRange(GameManager.Instance.player.transform.position.z, -1f, 1f);
        Assert.Equal(-1600f, Play.Obj("Road 0").transform.position.z, 0);
    }
}
