using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays through the example's build list with a fresh data folder.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Printed = new StringWriter();
    protected readonly StringWriter Logged = new StringWriter();

    protected GameTest()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
        Console.SetOut(Printed);
        Console.SetError(Logged);
        Host.Register();
    }

    public void Dispose() => Directory.Delete(Application.persistentDataPath, true);

    protected static void Load(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
        Player.RunUntilIdle();
    }

    /// <summary>A command typed into the example; returns what the host answered.</summary>
    protected static string Type(string command)
    {
        var answer = new StringWriter();
        Host.Command(command, answer);
        return answer.ToString();
    }

    protected static void Frames(int count)
    {
        for (var i = 0; i < count; i++) Player.Frame();
    }
}

public class StartTests : GameTest
{
    [Fact]
    public void StartRunsTheSplashAndEndsOnHome()
    {
        var screens = new StringWriter();
        Host.Start(screens);
        Assert.StartsWith("== Splash ==", screens.ToString());
        Assert.Contains("== Home ==", screens.ToString());
        Assert.Equal("Home", Player.SceneName);
    }
}
