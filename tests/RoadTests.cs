using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests
{
    [Fact]
    public void PlayerOnANewSectionGeneratesRoadAndAWaveThenLeavingRemovesIt()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        Assert.Equal("Road 0", GameManager.Instance.activeMap.name);
        Assert.Equal(2, GameManager.Instance.generatedMapCount);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy Vehicle").Length);
        Assert.Equal(4, GameManager.Instance.onRoadVehicles.Count);
        Assert.Equal(500f, Play.Obj("WayPoint").transform.position.z);

        GameObject section = GameObject.FindGameObjectsWithTag("Map").First();
        GameObject player = GameManager.Instance.player;
        player.transform.position = new Vector3(0f, 0f, 20f);
        HostLoop.Frames(2);
        player.transform.position = new Vector3(0f, 0f, 60f);
        HostLoop.Frames(2);
        Assert.Same(GameManager.Instance.inactiveMap, GameObject.Find("Road 0"));
        HostLoop.Frames(60 * 4);
        Assert.False(GameObject.Find("Road 0"));
        Assert.Empty(HostLoop.Errors);
    }

    [Fact]
    public void FifthGeneratedSectionMovesTheWorldBackToTheOrigin()
    {
        Play.Start("Endless");
        HostLoop.Frames(3);
        GameObject player = GameManager.Instance.player;
        player.transform.position = new Vector3(0f, 0f, 700f);
        Play.Obj("Road 0").transform.position = new Vector3(0f, 0f, 250f);
        for (int i = 0; i < 3; i++) { GameManager.Instance.mapGenerator.SpawnMap(); }
        HostLoop.Frames(3);
        Assert.Equal(0, GameManager.Instance.generatedMapCount);
        Assert.Equal(Vector3.zero, Play.Obj("Road 0").transform.position);
        Assert.Equal(450f, player.transform.position.z);
    }
}
