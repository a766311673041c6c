/*
 * xUnit tests that rebuild the example's scene for each test through Example.Load in the
 * constructor, then drive it with the same input lines the console host takes. Console output goes
 * into a buffer that Run clears before each line, so every call returns only the text that line
 * printed. Tests check that text for trigger and sound lines, along with state read from statics.
 * The scene, input, time and the sky's global variables are static and shared, so parallel test
 * runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene afresh and drives it as a user would, a line at a time.
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Example.Load();
    }

    static float Speed
    {
        // Tests set the static speed directly to skip the gradual rise.
        get => SkyManager.GlobalVariables.currentSpeed;
        set => SkyManager.GlobalVariables.currentSpeed = value;
    }

    static Vector3 Player => Example.player.transform.position;

    string Run(string line)
    {
        output.GetStringBuilder().Clear();
        Example.Run(line);
        return output.ToString();
    }

    [Fact]
    public void StartBeginsTheFall()
    {
        var text = Run("start");
        foreach (var line in new[] { "Start Fall", "Tino: Start", "Player: Fall", "Music plays inhale", "Music plays fall" })
            Assert.Contains(line, text);
        Run("9");
        // The start line's frame plus nine more make ten frames at multiplier 1.001 from initial
        // speed 1, so the speed is 1.001 to the tenth power, about 1.010.
        Assert.Equal(MathF.Pow(1.001f, 10), Speed, 4);
        float y = Example.background.position.y;
        Run("");
        Assert.Equal(y + 0.01f * Speed, Example.background.position.y, 5);
        // 5 is the sky's maxSpeed, which one more frame must not exceed.
        Speed = 5;
        Run("");
        Assert.Equal(5, Speed);
    }

    [Fact]
    public void InputLinesCountFramesAndReportUnknownWords()
    {
        Assert.Contains("unknown word: jump", Run("3 jump 2"));
        Assert.Equal(4, Time.frameCount);
    }
    [Fact]
    public void SteeringMovesFasterTowardTheFacingSideWithinBounds()
    {
        Run("10 D");
        // Before start, held keys do not move the player.
        Assert.Equal(0, Player.x);
        // A multiplier of 1 keeps the speed fixed, so positions come out exact.
        Example.sky.multiplier = 1;
        Run("start");
        Run("D");
        Assert.Equal(0.4f * 3 / 60, Player.x, 5);
        Run("LeftArrow");
        // From 0.02, LeftArrow moves 0.7 × 3/60 = 0.035 to the left, ending at -0.015.
        Assert.Equal(-0.3f * 3 / 60, Player.x, 5);
        Run("300 RightArrow");
        Assert.InRange(Player.x, 4, 4.03f);
        Run("300 A");
        Assert.InRange(Player.x, -2.54f, -2.5f);
    }

    [Fact]
    public void TurnSwapsTheSteeringFactors()
    {
        Example.sky.multiplier = 1;
        Run("start turn D");
        // After the turn, D moves by 0.7 × 3/60 = 0.035 and A then moves back by 0.4 × 3/60 =
        // 0.02, leaving 0.015.
        Assert.Equal(0.7f * 3 / 60, Player.x, 5);
        Run("A");
        Assert.Equal(0.3f * 3 / 60, Player.x, 5);
    }

    // Runs frames until the player turns down, then lets it settle.
    void AssertRiseAndSettle(float from)
    {
        // This runs at most 200 frames, stopping on the frame that prints the downward turn.
        for (int i = 0; i < 200 && !Run("").Contains("Go down"); i++) { }
        Assert.InRange(Player.y, from + 1.49f, from + 1.5f);
        Run("200");
        Assert.InRange(Player.y, from - 0.5f, from - 0.49f);
    }

    [Fact]
    public void SpaceSlowsDownOncePerPressNeverBelowInitialSpeed()
    {
        Example.sky.multiplier = 1;
        Run("start");
        Speed = 2;
        Assert.Contains("Player: Levitate", Run("Space"));
        Assert.Equal(1.4f, Speed, 5);
        AssertRiseAndSettle(0);
        Run("Space");
        // Holding Space for two frames counts as one press, and neither press may take the speed
        // below 1.
        Run("2 Space");
        Assert.Equal(1, Speed);
    }

    [Fact]
    public void HitResetsTheSpeed()
    {
        Run("start");
        Speed = 3;
        var text = Run("B");
        foreach (var line in new[] { "Music plays collision", "Player: Hit", "Face: Hit" })
            Assert.Contains(line, text);
        Assert.Equal(1, Speed);
        AssertRiseAndSettle(0);
    }

    [Fact]
    public void FallingPoseComesOnceBelowMinus1Point3()
    {
        Run("start");
        // Each of four rounds presses Space, then waits 150 frames; only the third round's output
        // has the falling pose.
        var counts = Enumerable.Range(0, 4).Select(_ => Regex.Matches(Run("Space") + Run("150"), "Player: Fallin").Count);
        Assert.Equal(new[] { 0, 0, 1, 0 }, counts);
    }

    [Fact]
    public void EndStopsTheFallAndFadesTowardBed()
    {
        Run("start");
        Example.background.position = new Vector3(0, 54.99f, 0);
        var text = Run("");
        Assert.Contains("End", text);
        Assert.Contains("Music plays calm", text);
        float speed = Speed;
        Assert.DoesNotContain("Player:", Run("Space B D"));
        Assert.Equal(speed, Speed);
        // -4/60 is one sixtieth of the way from 0 to bedPosition's y of -4.
        Assert.Equal(new[] { 0, -4f / 60 }, new[] { Player.x, Player.y });
        Assert.Equal(0.994f, Example.player.GetComponent<SpriteRenderer>().color.a, 5);
        Run("131");
        Assert.NotNull(GameObject.Find("Tino"));
        Run("3");
        Assert.Null(GameObject.Find("Tino"));
    }

    [Fact]
    public void StarFieldScrollsWithTheSpeed()
    {
        Speed = 2;
        var before = Example.stars.material.GetTextureOffset("_MainTex");
        Run("");
        var after = Example.stars.material.GetTextureOffset("_MainTex");
        Assert.Equal(0.1f / 60, after.x - before.x, 5);
        Assert.Equal(-1f / 60, after.y - before.y, 5);
    }

    [Fact]
    public void ShootingStarsAppearInTheSkyAndGoBelowMinus10()
    {
        GameObject star = null;
        // Spawning is random, so the search allows up to 20000 frames.
        for (int i = 0; i < 20000 && star == null; i++)
        {
            Run("");
            star = GameObject.Find("ShootingStar(Clone)");
        }
        Assert.InRange(star.transform.position.x, -8, 8);
        Assert.InRange(star.transform.position.y, 5, 10);
        star.transform.position = new Vector3(0, -10, 0);
        Run("");
        Assert.DoesNotContain(star, Engine.scene);
    }

    [Fact]
    public void CloudsAreScaledAndPlacedByTheirSize()
    {
        for (int i = 0; i < 40; i++)
        {
            Example.sky.InstantiateCloud();
            // Instantiate adds the clone at the end of Engine.scene.
            var cloud = Engine.scene.Last().transform;
            Assert.Matches(@"^Cloud[12]\(Clone\)$", cloud.gameObject.name);
            Assert.InRange(cloud.localScale.x, 0.5f, 3);
            Assert.InRange(cloud.position.x, -8, 8);
            Assert.InRange(cloud.position.y, -25, -15);
            Assert.Equal(cloud.localScale.x > 1.5f ? 0 : -0.5f, cloud.position.z);
        }
    }

    [Fact]
    public void CloudsSpawnDuringTheFall()
    {
        Run("start");
        Speed = 0;
        // With the speed at 0, frames run in batches of 100, up to 2000 batches, until a cloud
        // exists.
        for (int i = 0; i < 2000 && !Engine.scene.Any(o => o.name.StartsWith("Cloud")); i++) Run("100");
        Assert.Contains(Engine.scene, o => o.name.StartsWith("Cloud"));
    }
}
