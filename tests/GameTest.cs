using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a fresh stand-in with empty prefs, and plays moves as play/ does.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Bank.isAdFree = false;
        Scenes.Register();
    }

    /// <summary>Each line is a move of play/ (wait, hold, press, tap, drag, click, send).</summary>
    protected static void Play(params string[] moves)
    {
        foreach (string move in moves) Program.Run(move.Split(' '));
    }

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame(Program.Step);
    }

    /// <summary>Scene 0, then the menu it moves on to.</summary>
    protected static void Boot()
    {
        Engine.LoadScene(0);
        Play("wait 3.1");
    }

    protected static T Get<T>() where T : Component
    {
        return Engine.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);
    }

    protected static GameObject Named(string name)
    {
        return Engine.Objects.First(g => g.name == name);
    }

    protected static bool Saw(string what) { return Engine.events.Contains(what); }

    public void Dispose()
    {
        Assert.Empty(Engine.errors);
    }
}
