/*
 * Checks the game end to end by typing commands into Program.Run as a player would, then reading
 * positions, slider values and sprite names. Each test restarts from the menu, and Level loads the
 * level with "play 1". Movement commands step one extra input-free frame while wait steps exactly
 * its count, which the frame counts below rely on. Until polls one frame at a time and fails the
 * test once its frame limit passes.
 */
using System;
using Pathfinding;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static Vector3 Player => Program.Player.transform.position;
    /// <summary>
    /// Layout creates the guard first.
    /// </summary>
    static GameObject Guard => Program.Enemies[0];

    static void Level()
    {
        Program.Start();
        Program.Run("play 1");
    }

    static string Sprite(GameObject enemy) => enemy.GetComponent<SpriteRenderer>().sprite.name;

    static float Distance(GameObject enemy) => Vector3.Distance(enemy.transform.position, Player);

    /// <summary>
    /// The condition is checked before each frame, so one already true costs no frame; "wait 1" is
    /// exactly one frame.
    /// </summary>
    static void Until(Func<bool> done, int frames = 1000)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < frames);
            Program.Run("wait 1");
        }
    }

    // Walks up to the guard, which comes to the player and touches it.
    static void MeetGuard()
    {
        // 40 frames at 3 a second lift the player 2.4 towards the guard's post at y 7.
        Program.Run("up 40");
        Until(() => Program.Health.value < 100);
    }

    // Clicks until the guard, once it is back, is eaten.
    static void EatGuard()
    {
        // After a meal this waits out the guard's return, about 750 frames, within Until's limit
        // of 1000.
        Until(() => Sprite(Guard) == "live");
        // Run never returns null, so the first test only makes each check click for one frame.
        Until(() => Program.Run("click") != null && Sprite(Guard) == "dead");
    }

    [Fact]
    public void HeldArrowsMoveThePlayerAtRunSpeedFacingTheWayItGoes()
    {
        Level();
        Program.Run("right 50");
        // 50 frames of 0.02 s at 3 a second give 3.
        Assert.Equal(3f, Player.x, 3);
        Assert.Equal(1, Program.Player.transform.localScale.x);
        Program.Run("left 25");
        // 25 frames back take half a second, half the distance.
        Assert.Equal(1.5f, Player.x, 3);
        Assert.Equal(-1, Program.Player.transform.localScale.x);
    }

    [Fact]
    public void TouchingAnEnemyCostsTenAtOnceAndTenEachFullSecondUntilParting()
    {
        Level();
        MeetGuard();
        Assert.Equal(90, Program.Health.value);
        Program.Run("wait 45");
        // 45 more frames leave the first hit under a second old; ten more take it past one second.
        Assert.Equal(90, Program.Health.value);
        Program.Run("wait 10");
        Assert.Equal(80, Program.Health.value);
        Program.Run("down 300");
        // Read only after escaping, as damage may tick on the way.
        float health = Program.Health.value;
        Program.Run("wait 200");
        Assert.Equal(health, Program.Health.value);
    }

    [Fact]
    public void EatingAnEnemyInReachHealsAddsEvolutionAndKillsIt()
    {
        Level();
        // The nearest enemy is 7 away, beyond the 2 at which the reach trigger overlaps one.
        Program.Run("click");
        Assert.Equal(100, Program.Health.value);
        Assert.Equal(0, Program.Evolution.value);
        Assert.All(Program.Enemies, enemy => Assert.Equal("live", Sprite(enemy)));

        MeetGuard();
        EatGuard();
        Assert.Equal(100, Program.Health.value);
        Assert.Equal(5, Program.Evolution.value);
        var at = Guard.transform.position;
        Program.Run("down 50");
        Assert.Equal(at, Guard.transform.position);
    }

    [Fact]
    public void SevenMealsMakeThePlayerFasterAndFourteenFasterAgain()
    {
        Level();
        MeetGuard();
        while (true)
        {
            // Counted by evolution, as a wandering enemy may be eaten too.
            int meals = (int)Program.Evolution.value / 5;
            float x = Player.x;
            Program.Run("right 10");
            // 10 frames are 0.2 s, so the distance over 0.2 is the speed.
            Assert.Equal(meals < 7 ? 3 : meals < 14 ? 4 : 5, (Player.x - x) / 0.2f, 3);
            Program.Run("left 10");
            if (meals >= 14)
                break;
            EatGuard();
        }
    }

    [Fact]
    public void AnEatenEnemyComesBackAfterFifteenSecondsAndMovesAgain()
    {
        Level();
        MeetGuard();
        EatGuard();
        var at = Guard.transform.position;
        Program.Run("down 50");
        // About 14.6 s after the meal the guard is still dead and unmoved; 20 more frames take it
        // just past 15 s.
        Program.Run("wait 680");
        Assert.Equal("dead", Sprite(Guard));
        Assert.Equal(at, Guard.transform.position);
        Program.Run("wait 20");
        Assert.Equal("live", Sprite(Guard));
        Until(() => Distance(Guard) < 1);
    }

    [Fact]
    public void TheGuardChasesThePlayerInsideItsRadiusAndReturnsToItsPost()
    {
        Level();
        Program.Run("wait 50");
        Assert.Equal(new Vector3(0, 7, 0), Guard.transform.position);
        Program.Run("up 40");
        Until(() => Distance(Guard) < 1);
        Program.Run("down 300");
        Until(() => Guard.transform.position.Equals(new Vector3(0, 7, 0)));
    }

    [Fact]
    public void ThePatrolVisitsItsWaypointsInOrderAndChasesThePlayerNearIt()
    {
        Level();
        var patrol = Program.Enemies[1];
        var waypoints = patrol.GetComponent<Patrol>().patrolWaypoints;
        int next = 1;
        // An arrival counts only at the expected waypoint, so next rises once per waypoint,
        // visiting 1, 2, 0 and 1 before reaching 5.
        Until(() => patrol.transform.position.Equals(waypoints[next % 3].position) && ++next == 5, 2000);

        // Four seconds at 3 carry the player 12 towards the patrol's route.
        Program.Run("right 200");
        Until(() => Distance(patrol) < 1);
    }

    [Fact]
    public void TheWandererWalksToPointsWithinItsRadiusOffItsLine()
    {
        Level();
        var wanderer = Program.Enemies[2];
        // Read straight after Level; only the frames Level itself ran have passed.
        var destination = wanderer.GetComponent<AIPath>().destination;
        Assert.Equal(0, destination.z);
        Assert.NotEqual(0, destination.y);
        Assert.InRange(Vector3.Distance(destination, new Vector3(-40, 0, 0)), 0, 20);
        Program.Run("wait 25");
        Assert.NotEqual(0, wanderer.transform.position.y);
    }

    [Fact]
    public void TheCameraFollowsThePlayerKeepingItsOffset()
    {
        Level();
        Program.Run("right up 30");
        // The camera began at (0, 0, -10) with the player at the origin.
        Assert.Equal(Player + new Vector3(0, 0, -10), Program.Camera.transform.position);
    }

    [Fact]
    public void TheMenuPlaysTogglesHelpAndQuitsAndEscapeReturnsToIt()
    {
        Program.Start();
        Program.Run("help");
        Assert.True(Program.HelpPanel.activeSelf);
        Program.Run("help");
        Assert.False(Program.HelpPanel.activeSelf);

        bool quitting = false;
        // A handler of the test's own sees the quit; Program's handler also sets Quit, which Level
        // then clears through Start.
        Action quit = () => quitting = true;
        Application.quitting += quit;
        Program.Run("quit");
        Application.quitting -= quit;
        Assert.True(quitting);

        Level();
        Assert.Equal(1, Program.Scene);
        Program.Run("esc");
        Assert.Equal(0, Program.Scene);
    }

    [Fact]
    public void PlayerMovementMovesItsBodyAtTwoAndAHalf()
    {
        Program.Start();
        Program.Run("play 2");
        Program.Run("right 50");
        // 50 frames at 2.5 a second give 2.5.
        Assert.Equal(2.5f, Program.Body.transform.position.x, 3);
    }
}
