/*
 * Checks the field pickups and enemies, and the player columns and camera of the endless scene.
 * Each test moves the ball or a touch through the test host and reads positions, Save and scene
 * objects. Hit sets the ball on a target with a velocity and runs one frame so the overlap is
 * handled. Column and Moved take a snapshot of a side's active players by local height and compare
 * a later state with it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FieldTests : SceneTest
{
    private static void Hit(Component target, float vx = 0, float vy = 0)
    {
        Put(target.transform.position.x, target.transform.position.y, vx, vy);
        Host.Frame();
    }

    private void StartCrazyCup()
    {
        Start("crazycup");
        Wait(2.5f);
        Put(0, 0);
    }

    [Fact]
    public void BuffManagerPlacesTheConfiguredBuffsAtTheBots()
    {
        StartCrazyCup();
        var manager = Find<CCManager>();
        int rnd = Scenes.Get<int>(manager.buffManager, "rndConf");
        // The layout is row rnd of the stage-0 settings, kept to places below the bot count;
        // letters B, S and F should become Bomb, SpeedUpBuff and FreezeBuff, and every bot gets a
        // coin.
        List<TypeBuffLow> places = ServiceXML.Instance.GetBuffLow(0)[rnd].typeBuff.Where(b => b.place < Bots.Count).ToList();
        Transform container = Scenes.Get<Transform>(manager, "coinsContainer");
        var placed = container.Cast<Transform>().ToList();
        Assert.Equal(places.Count(b => b.buff == "B"), placed.Count(t => t.GetComponent<Bomb>() != null));
        Assert.Equal(places.Count(b => b.buff == "S"), placed.Count(t => t.GetComponent<SpeedUpBuff>() != null));
        Assert.Equal(places.Count(b => b.buff == "F"), placed.Count(t => t.GetComponent<FreezeBuff>() != null));
        Assert.Equal(Bots.Count, placed.Count(t => t.GetComponent<CoinsBuff>() != null));
    }

    [Fact]
    public void CoinPaysBombClearsNearBotsAndSpeedUpQuickensTheBall()
    {
        StartCrazyCup();
        var manager = Find<CCManager>();
        var buffs = Host.Objects.Where(o => o.GetComponent<Bomb>() != null || o.GetComponent<SpeedUpBuff>() != null || o.GetComponent<FreezeBuff>() != null).ToList();
        // Picks a coin more than 0.1 from every other buff so the hit touches nothing else, then
        // moves the ball away before checking the 3 coins.
        Hit(Host.Objects.Select(o => o.GetComponent<CoinsBuff>()).First(c => c != null && buffs.All(b => Vector2.Distance(b.transform.position, c.transform.position) > 0.1f)));
        Put(0, 0);
        Assert.Equal(3, Save.softCurrency);
        Assert.Equal("3", Text(manager, "softCurrency"));

        Bomb bomb = Find<Bomb>();
        // Every bot within 2.5 of the bomb is removed by one hit; a destroyed object compares
        // equal to null through Unity's == operator.
        List<GameObject> near = Bots.Where(b => Vector2.Distance(b.transform.position, bomb.transform.position) <= 2.5f).ToList();
        int before = Bots.Count;
        Assert.NotEmpty(near);
        Hit(bomb);
        Put(0, 0);
        Assert.Equal(before - near.Count, Bots.Count);
        Assert.DoesNotContain(near[0], Bots);
        Assert.True(near[0] == null);

        Hit(Find<SpeedUpBuff>(), 4, 0);
        // A horizontal speed of 4 leaves the speed-up buff as 6.
        Assert.Equal(6f, Body.velocity.x, 3);
    }

    [Fact]
    public void ZombiesWalkDownDeflectTheBallAndTheStrongOneSurvivesAHit()
    {
        Start("endless");
        var zombie = GameObject.Find("ZombieStandart").GetComponent<EnemyMoveZombie>();
        var strong = GameObject.Find("ZombieStrong").GetComponent<EnemyMoveZombie>();
        Wait(2f);
        Assert.InRange(zombie.transform.position.y, 9.9f, 10.1f);

        Hit(zombie, 0, 5);
        // An upward hit at 5 on a common zombie comes back at speed 1 down and 1 sideways, and the
        // zombie is gone.
        Assert.Equal(-1f, Body.velocity.y);
        Assert.Equal(1f, Mathf.Abs(Body.velocity.x));
        Assert.True(zombie == null);

        Hit(strong, 0, 5);
        // The ball leaves for a frame between the hits, so the second hit is a new overlap and
        // fires a trigger again.
        Put(0, -20);
        Host.Frame();
        Assert.True(strong != null);
        Hit(strong, 0, 5);
        Assert.True(strong == null);
    }

    private static Dictionary<Transform, float> Column(string side)
    {
        var team = Find<PlayerTeamController>();
        return Scenes.Get<Transform>(team, side).Cast<Transform>().Where(t => t.gameObject.activeSelf).ToDictionary(t => t, t => t.localPosition.y);
    }

    private static void Moved(Dictionary<Transform, float> before, float by)
    {
        Assert.All(before, p => Assert.Equal(p.Value + by, p.Key.localPosition.y, 3));
    }

    [Fact]
    public void TouchScrollsOnlyItsColumnAndRecyclesPlayersThroughThePool()
    {
        Start("endless");
        Dictionary<Transform, float> left = Column("leftPoolParent");
        Dictionary<Transform, float> right = Column("rightPoolParent");
        // The scroll tests expect 120 touch pixels per world unit: 300 moves by 2.5 and -120 by
        // -1; here x = 200 moves only the left column.
        Host.QueueTouch(new Vector2(200, 900), new Vector2(0, 300), TouchPhase.Moved);
        Host.Frame();
        Moved(left, 2.5f);
        Moved(right, 0);
        Assert.Equal(4, Column("leftPoolParent").Count);

        for (int i = 0; i < 6; i++)
        {
            Host.QueueTouch(new Vector2(200, 900), new Vector2(0, 300), TouchPhase.Moved);
            Host.Frame();
        }
        Dictionary<Transform, float> now = Column("leftPoolParent");
        Assert.InRange(now.Count, 3, 4);
        // Six more drags push players past the edge, so a transform not in the first snapshot
        // appears and every height stays within 10.01 of zero.
        Assert.Contains(now.Keys, t => !left.ContainsKey(t));
        Assert.All(now.Values, y => Assert.InRange(y, -10.01f, 10.01f));
    }

    [Fact]
    public void TutorialResetLeavesThreeLeftPlayersOneSpacingApart()
    {
        Scenes.Startup(data, 1, null, null);
        Scenes.Build("endless");
        // A camera of size 5 holds five players a column.
        Camera.main.orthographicSize = 5;
        Host.Frame();
        Assert.Equal(5, Column("leftPoolParent").Count);
        Find<PlayerTeamController>().ResetLeftSideForTutorial();
        // With five players on a size-5 camera, the reset keeps three left players at about
        // -3.333, 0 and 3.333.
        Assert.Equal(new[] { -3.333f, 0f, 3.333f }, Column("leftPoolParent").Values.OrderBy(y => y).Select(y => (float)System.Math.Round(y, 3)));
    }

    [Fact]
    public void OneHandModeScrollsBothColumns()
    {
        Scenes.Startup(data, 1, null, null, true);
        Scenes.Build("endless");
        Host.Frame();
        Dictionary<Transform, float> left = Column("leftPoolParent");
        Dictionary<Transform, float> right = Column("rightPoolParent");
        Host.QueueTouch(new Vector2(200, 900), new Vector2(0, -120), TouchPhase.Moved);
        Host.Frame();
        Moved(left, -1f);
        Moved(right, -1f);
    }

    [Fact]
    public void EndlessCameraFollowsTheBallMovingPartsUpAndChangingTheTheme()
    {
        Start("endless");
        var camera = Find<NewCameraController>();
        List<Transform> parts = Scenes.Get<List<Transform>>(camera, "fieldParts");
        // The theme is the sprite name without trailing 1 or 2 digits, so a later name not
        // starting with it means the theme changed.
        string theme = parts[0].GetComponent<SpriteRenderer>().sprite.name.TrimEnd('1', '2');
        Put(0, 0, 0, 8);
        Wait(4f);
        Assert.InRange(camera.transform.position.y, 20f, 32f);
        // The first moved part sits right above the last one.
        Assert.Equal(42.66f, parts[3].position.y, 2);
        // With parts[3] at 42.66, parts[0] at 52.14 lies 9.48 above it.
        Assert.Equal(52.14f, parts[0].position.y, 2);
        Wait(4f);
        Assert.All(parts, p => Assert.True(p.position.y > 28f));
        Assert.Contains(parts, p => !p.GetComponent<SpriteRenderer>().sprite.name.StartsWith(theme));
    }
}
