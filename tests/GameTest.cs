using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new user: no player prefs, the log read back, the world built by the start's builders.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest()
    {
        File.Delete("playerprefs.txt");
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
    }

    protected static GameManager Game { get { return GameManager.Instance; } }

    protected static void Launch()
    {
        Program.Launch();
        Program.Wait(1f);
    }

    protected static bool Shown(string panel)
    {
        return Program.Get<GameObject>(UIGame.Instance, panel).activeSelf;
    }

    protected static string Text(string field)
    {
        return Program.Get<Text>(UIGame.Instance, field).text;
    }

    protected static List<Portal> Portals(string side)
    {
        return Program.Get<List<Portal>>(Game, side);
    }

    protected static ColorAssetManager.ColorType BottomCubeColor()
    {
        return Program.Get<List<Cube>>(Game, "_cubesList")[0].CubeColor;
    }

    protected int Count(string logged)
    {
        return Log.ToString().Split(logged).Length - 1;
    }

    /// <summary>
    /// Lets frames pass until the condition holds, and returns the seconds it took.
    /// </summary>
    protected static float SecondsUntil(Func<bool> condition, float limit = 60f)
    {
        int frames = 0;
        for (; !condition(); frames++)
        {
            Assert.True(frames < limit * 60f, "did not happen in " + limit + " s");
            Player.Step();
        }
        return frames / 60f;
    }

    /// <summary>
    /// Waits for a stacked cube and taps the side whose front portal has its colour, or the other side.
    /// </summary>
    protected static void Tap(bool matching)
    {
        SecondsUntil(() => Game.StackedCubesCount > 0);
        bool left = Portals("_portalsLeftList")[0].PortalColor == BottomCubeColor();
        Program.Run((left == matching) ? "l" : "r");
    }

    protected static void Match()
    {
        int score = Game.CubeCount;
        Tap(true);
        SecondsUntil(() => Game.CubeCount == score + 1);
    }

    protected static void EndRoundWithAWrongTap()
    {
        Tap(false);
        SecondsUntil(() => Shown("_gameOverPanel"));
    }
}
