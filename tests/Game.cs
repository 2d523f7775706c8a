// Builds scene 0 as start does, on a fresh save folder, and drives it with the host's own commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static string SaveDir;

    // A new run of the program: scene 0 loaded and its first frame played; the save folder is kept when given.
    public static void Start(string saveDir = null)
    {
        Engine.ResetAll();
        UnityEngine.Random.InitState(7);
        SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("SAVE_DIR", SaveDir);
        Scene.Register();
        Engine.LoadScene(0);
        Engine.Frame(1f / 60f);
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines)
            Program.Execute(line);
    }

    public static string Screen()
    {
        return Program.Screen();
    }

    public static GameObject Obj(string name)
    {
        foreach (GameObject go in Engine.AllObjects)
            if (go.name == name && go.activeInHierarchy)
                return go;
        foreach (GameObject go in Engine.AllObjects)
            if (go.name == name)
                return go;
        throw new Exception("no object " + name);
    }

    public static string Text(string name)
    {
        return Obj(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    public static bool Shown(string name)
    {
        return Obj(name).activeInHierarchy;
    }
}
