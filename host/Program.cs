// Plays the engine's part: loads the first scene, runs the frame loop and takes the player's input
// as typed commands, one a line; what the game logs is printed after each.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Project;

public static class Program
{
    public static int Main(string[] args)
    {
        // The save folder comes from GAME_DATA_DIR when it is set, else an arena-game folder under
        // the user's local application data; DataManager writes PlayerData.json there.
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "arena-game");
        // Start only queues the first scene and steps one frame, and the queued load runs at the
        // end of that frame, so the show that follows already sees the scene.
        Start();
        Run("show");
        string line;
        // Reading stops at end of input or once the game asks to quit; each line is echoed after a
        // > so the log shows which command produced which output.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Run(line);
        }
        return 0;
    }

    /// <summary>Registers the scenes and prefabs and loads build index 0.</summary>
    public static void Start()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Engine.Step();
    }

    /// <summary>A few frames after an input, so that what it starts (a request, a scene load) has come through.</summary>
    static void Settle()
    {
        for (int i = 0; i < 4 && !Engine.QuitRequested; i++) Engine.Step();
    }

    public static void Run(string line)
    {
        // Words are split on spaces with empty entries dropped, so extra spaces do no harm and an
        // empty line does nothing.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        try
        {
            switch (w[0])
            {
                case "wait":
                    // Waits are counted in unscaled frames: wait 1 rounds 1 / 0.02 to 50 steps,
                    // whatever Time.timeScale is.
                    for (int i = (int)Math.Round(Float(w[1]) / Engine.FrameTime); i > 0 && !Engine.QuitRequested; i--) Engine.Step();
                    break;
                case "key":
                    // Key names are matched to KeyCode ignoring case; any third word other than
                    // down means release.
                    Engine.Key(Enum.Parse<KeyCode>(w[1], true), w[2] == "down");
                    Settle();
                    break;
                case "click":
                    GameObject target = Find(w[1]);
                    // Hold buttons have no Button component, so they are pressed, held for one
                    // frame, then released; any other target must carry a Button, or the call
                    // fails and lands in the catch below.
                    if (Scenes.Holds.TryGetValue(target, out var hold))
                    {
                        hold.down();
                        Engine.Step();
                        hold.up();
                    }
                    else target.GetComponent<Button>().onClick.Invoke();
                    Settle();
                    break;
                case "slide":
                    Find(w[1]).GetComponent<Slider>().value = Float(w[2]);
                    Settle();
                    break;
                case "type":
                    InputField field = Find(w[1]).GetComponent<InputField>();
                    field.text = "";
                    // The words after the path are rejoined with single spaces and added one
                    // character at a time after the field is cleared, as typing would.
                    foreach (char c in string.Join(" ", w.Skip(2))) field.text += c;
                    Settle();
                    break;
                case "place":
                    GameObject go = Find(w[1]);
                    go.transform.position = new Vector3(Float(w[2]), Float(w[3]), Float(w[4]));
                    // A moved body also loses its velocity, so it starts still at the new spot.
                    if (go.GetComponent<Rigidbody>() != null) go.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    // place steps no frames; the next wait or input shows its effect.
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("commands: wait SECONDS | key KEYNAME down|up | click PATH | slide PATH VALUE | type PATH TEXT | place NAME X Y Z | show");
                    break;
            }
        }
        catch (Exception e)
        {
            // A missing word, a bad number or key name, or a path that is not found all end here,
            // so one bad line never stops the loop.
            Console.WriteLine("cannot do '" + line + "': " + e.Message);
        }
    }

    /// <summary>
    /// Invariant culture, so 0.5 parses with a dot whatever the machine's locale.
    /// </summary>
    static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>An active object by name, then children by name: "UI/Pause/Resume".</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // The first name must be an active object; each later name is looked up among the previous
        // object's children.
        GameObject go = GameObject.Find(names[0]) ?? throw new ArgumentException("no active object " + names[0]);
        foreach (string name in names.Skip(1))
            go = go.transform.FindChild(name)?.gameObject ?? throw new ArgumentException("no child " + name);
        return go;
    }

    /// <summary>
    /// Builds the path from the root down: Resume under Pause under UI gives UI/Pause/Resume, the
    /// form Find accepts.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    static void Show()
    {
        // The active list is taken once, so the object lines and the buttons line describe the
        // same set.
        var active = Engine.Live.Where(g => g.activeInHierarchy).ToList();
        Console.WriteLine("scenes: " + string.Join(", ", Engine.LoadedScenes.Select(s => s.name +
            (s == UnityEngine.SceneManagement.SceneManager.GetActiveScene() ? " (active)" : ""))));
        // The GameManager can be null, as the check allows, and then the state prints as -.
        GameManager game = Manager.GetInstance().GameManager;
        Common c = Common.GetInstance();
        Console.WriteLine($"state: {(game != null ? game.GameState.ToString() : "-")}  timeScale: {Time.timeScale}");
        Console.WriteLine($"score: time {c.PlayTime:0.00} kill {c.KillCount} combo {c.ComboCount} bonus {c.BonusScore} " +
            $"total {c.GetNowScore()} high {c.HighScore} enemies {c.EnemyCount} created {c.CurCreateCount} name {c.Name} vibrate {c.IsVibrate}");
        if (SoundManager.instance != null)
        {
            // The SoundManager prefab carries two AudioSources, and the first one is read as the
            // music channel.
            AudioSource music = SoundManager.instance.GetComponents<AudioSource>()[0];
            Console.WriteLine($"music: {music.clip?.name ?? "-"} {(music.isPlaying ? "playing" : "stopped")} pitch {music.pitch} " +
                $"volume {SoundManager.instance.BGMVolume}  sound volume {SoundManager.instance.SoundVolume}");
        }
        foreach (GameObject g in active)
        {
            string path = PathOf(g.transform);
            // An object prints one line for each of these components it carries, so it can print
            // several.
            if (g.GetComponent<CharacterMove>() is CharacterMove p)
                Console.WriteLine($"player {path}: {g.transform.position} speed {p.MoveSpeed} power {p.Power} mass {p.CharRigidbody?.mass}");
            if (g.GetComponent<EnemyMove>() is EnemyMove e)
                Console.WriteLine($"enemy {path}: {g.transform.position} speed {e._MoveSpeed} power {e.Power} mass {g.GetComponent<Rigidbody>().mass} scale {g.transform.localScale.x} kill-timer {e.TimeForKillCount:0.00}");
            if (g.GetComponent<Item>() is Item item)
                Console.WriteLine($"item {path}: {item.ItemType} {g.transform.position}");
            if (g.GetComponent<Text>() is Text text && text.text != "")
                Console.WriteLine($"text {path}: {text.text}");
            if (g.GetComponent<Image>() is Image image)
                Console.WriteLine($"image {path}: {image.sprite?.name ?? "-"} {image.color}");
            if (g.GetComponent<Slider>() is Slider slider)
                Console.WriteLine($"slider {path}: {slider.value}");
            if (g.GetComponent<InputField>() is InputField input)
                Console.WriteLine($"input {path}: {input.text}");
        }
        // Hold buttons count as buttons too, though they carry only an Image.
        Console.WriteLine("buttons: " + string.Join(", ", active.Where(g => g.GetComponent<Button>() != null || Scenes.Holds.ContainsKey(g)).Select(g => PathOf(g.transform))));
    }
}
