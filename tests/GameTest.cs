using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean, freshly loaded MenuBasique and plays it through the host's commands.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter Output = new StringWriter();
    protected readonly Host Host;

    protected GameTest()
    {
        // Debug messages and sounds print to the console, as the host's own lines do.
        Console.SetOut(Output);
        Host = new Host(Output);
        Host.Start();
    }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
            Assert.True(Host.Execute(line), line);
    }

    protected static Student Current => PlayersManager.Instance.CurrentPlayer;

    protected static GameObject Find(string name, int n = 1)
    {
        return Engine.SceneObjects.Where(go => go.name == name).Skip(n - 1).First();
    }

    protected static bool Shown(string name)
    {
        return Engine.SceneObjects.Any(go => go.name == name && go.activeInHierarchy);
    }

    protected static string TextOf(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    protected static string[] NameFields()
    {
        return PlayersManager.Instance.PlayersPanel.GetComponentsInChildren<InputField>().Select(f => f.text ?? "").ToArray();
    }

    /// <summary>
    /// Registers the names, opens the scene choice and chooses situation n.
    /// </summary>
    protected void ChooseSituation(int n, params string[] names)
    {
        foreach (string name in names)
            Do("type " + name);
        Do("click Start", "click Start", "click Jouer", "click Scene" + n, "click Choisir");
    }

    /// <summary>
    /// Plays the turns of the chosen situation with one placement a player: the dummy and samurai
    /// of each player are dragged to the given world points; the end is left to run.
    /// </summary>
    protected void PlayTurns(params (float x, float z, float sx, float sz)[] placements)
    {
        Do("click Attente10", "click Commencer");
        foreach (var p in placements)
        {
            Do("click Chrono", "wait 10.2");
            Host.Drag("dummy", p.x, p.z);
            Host.Drag("samurai", p.sx, p.sz);
            Do("wait 18");
        }
    }

    protected static List<Student> Players => PlayersManager.Instance.CurrentPlayers;
}
