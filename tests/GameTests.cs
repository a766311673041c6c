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
        Assert.Equal(MathF.Pow(1.001f, 10), Speed, 4);
        float y = Example.background.position.y;
        Run("");
        Assert.Equal(y + 0.01f * Speed, Example.background.position.y, 5);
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
}
