/*
 * Base class for the test classes, so that no state from one test reaches the next. The
 * constructor points PlayerPrefs at a temporary folder and clears them, makes the store answer
 * unpaid, sends console output to a buffer that tests can search, and then starts the host.
 * Dispose puts the console back. The helpers send text commands to the host and look only at
 * active objects. Tests run one at a time because Engine, PlayerPrefs and Console are static.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new run of the example with empty PlayerPrefs in a temporary folder.</summary>
public abstract class Fixture : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected Fixture()
    {
        // The path is set before DeleteAll because PlayerPrefs reloads its keys whenever the path
        // changes, and DeleteAll must clear the set the test will then use.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "mahjong-tests");
        PlayerPrefs.DeleteAll();
        StoreStandIn.answerPaid = false;
        Console.SetOut(output);
        Host.Start();
    }

    public void Dispose() { Console.SetOut(console); }

    protected static GameData Data { get { return GameData.Instance; } }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
            Host.Do(line);
    }

    protected static T Find<T>(string name = null) where T : class
    {
        return Engine.Objects.Where(g => g.activeInHierarchy && (name == null || g.name == name)).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    protected static bool Shown(string name) { return Find<Transform>(name) != null; }

    protected static Brick[] Bricks() { return Engine.Objects.Select(g => g.GetComponent<Brick>()).Where(b => b).ToArray(); }

    protected static void ToLevels() { Do("MainMenu.StartGame", "wait 1.1"); }

    protected static void ToGame() { Do("MainMenu.StartGame", "wait 1.1", "LevelsSelection.StartGame", "wait 1.1"); }

    /// <summary>Clicks free pairs of one type until the board is cleared; a stuck deal is dealt again.</summary>
    protected static void PlayLevel()
    {
        // The cap of 500 rounds ends a board that never clears, so the test fails on its
        // assertions and does not hang.
        for (int i = 0; i < 500 && !Shown("EndBackground"); i++)
        {
            Brick[] free = Bricks().Where(b => b.enabled).ToArray();
            // Picks the first free brick that has a free partner of its type; if there is none,
            // the deal is stuck.
            Brick a = free.FirstOrDefault(x => free.Any(y => y != x && y.type == x.type));
            if (a == null)
                Do("OutOfMovesWindow.RestartGame");
            else
                Do("click " + a.gameObject.name, "click " + free.First(y => y != a && y.type == a.type).gameObject.name);
        }
    }
}
