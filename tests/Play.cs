using System;
using System.IO;
using System.Reflection;
using Project;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game in this process as the host does, with its saved data in a folder of its own.</summary>
public sealed class Play : IDisposable
{
    readonly TextWriter console = Console.Out;
    public readonly StringWriter Log = new StringWriter();
    public readonly string Data;

    public Play(string data = null)
    {
        Engine.Reset();
        foreach (Type t in new[] { typeof(Common), typeof(Manager) })
            t.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        SoundManager.instance = null;
        Data = data ?? Directory.CreateTempSubdirectory().FullName;
        Application.persistentDataPath = Data;
        Console.SetOut(Log);
        Program.Start();
    }

    /// <summary>Host commands; each must be one the host can carry out.</summary>
    public Play Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
            Assert.DoesNotContain("cannot do", Log.ToString());
        }
        return this;
    }

    public Play Title() => Do("click FirstScreen/TouchToStart");
    public Play Round() => Title().Do("click Title/StartGame", "wait 3.1");

    /// <summary>Keeps the player on the stage, and the first enemy away from it, while time passes.</summary>
    public Play Survive(double seconds)
    {
        for (; seconds > 0; seconds -= 1)
        {
            if (Manager.GetInstance().EnemyManager.EnemyList.Count > 0) Do($"place {Enemy().name} -7 -0.5 7");
            Do("place Player 0 -0.5 0", "wait " + Math.Min(1, seconds));
        }
        return this;
    }

    /// <summary>The player touches the first enemy, which then drops into the water.</summary>
    public Play Kill()
    {
        string name = Enemy().name;
        return Do("place Player 0 -0.5 0", $"place {name} 0 -0.5 1", "wait 0.06", $"place {name} 0 -5 0", "wait 0.8");
    }

    public Common C => Common.GetInstance();
    public GameManager Game => Manager.GetInstance().GameManager;
    public CharacterManager Chars => Manager.GetInstance().CharacterManager;
    public CharacterMove Player => Chars.CharacterMoveScript;
    public EnemyMove Enemy(int i = 0) => Manager.GetInstance().EnemyManager.EnemyList[i]._EnemyMove;
    public System.Collections.Generic.IEnumerable<Item> Items => System.Linq.Enumerable.Where(
        System.Linq.Enumerable.Select(Engine.Live, g => g.GetComponent<Item>()), i => i != null);
    public GameObject Obj(string path) => Program.Find(path);
    public bool Shown(string path) => Obj(path).activeInHierarchy;
    public string Text(string path) => Obj(path).GetComponent<UnityEngine.UI.Text>().text;
    public AudioSource Music => SoundManager.instance.GetComponents<AudioSource>()[0];

    public void Dispose() => Console.SetOut(console);
}
