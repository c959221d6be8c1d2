// Plays the engine's part: builds the scenes and prefabs that the game's scripts look up, with the
// objects, components, tags and wiring that the editor and the inspector would give them. Art is a
// blank placeholder and the sound clips are silent, named as the scripts play them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each scene builder runs inside the engine's scene build, so the objects it makes are woken
/// together only after every field and listener below has been set.
/// </summary>
public static class Scenes
{
    /// <summary>Buttons that act while held (the on-screen L and R): pressed, then released.</summary>
    public static readonly Dictionary<GameObject, (UnityAction down, UnityAction up)> Holds = new Dictionary<GameObject, (UnityAction, UnityAction)>();

    public static void Register()
    {
        // Holds is emptied so that a second Register in the same process keeps no buttons from an
        // earlier run; Round adds L and R again each time the Game scene loads.
        Holds.Clear();
        Prefabs();
        // Index 0 is the scene Program.Start loads; the names serve LoadScene calls made by name.
        Engine.RegisterScene(0, "Start", FirstScreen);
        Engine.RegisterScene(1, "Main", Title);
        Engine.RegisterScene(2, "Game", Round);
        Engine.RegisterScene(3, "Ranking", RankingBoard);
    }

    static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // Parenting keeps local values (worldPositionStays false), so a child made at the origin
        // sits at its parent's position.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject UI(string name, Transform parent, params Type[] components) =>
        Obj(name, parent, components.Prepend(typeof(RectTransform)).ToArray());

    static Transform Label(string name, Transform parent, string text = "")
    {
        GameObject go = UI(name, parent, typeof(Text));
        go.GetComponent<Text>().text = text;
        return go.transform;
    }

    static Transform Picture(string name, Transform parent, Color color)
    {
        GameObject go = UI(name, parent, typeof(Image));
        // Each picture gets a blank Sprite named after its object, which is the name show prints
        // for an image.
        go.GetComponent<Image>().sprite = new Sprite { name = name };
        go.GetComponent<Image>().color = color;
        return go.transform;
    }

    static Transform Btn(string name, Transform parent, UnityAction action)
    {
        GameObject go = UI(name, parent, typeof(Button));
        // A null action leaves the button without a listener; the Yes and No buttons in Round are
        // made this way.
        if (action != null) go.GetComponent<Button>().onClick.AddListener(action);
        return go.transform;
    }

    static Slider Bar(string name, Transform parent, UnityAction<float> action)
    {
        Slider slider = UI(name, parent, typeof(Slider)).GetComponent<Slider>();
        slider.onValueChanged.AddListener(action);
        return slider;
    }

    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    static GameObject Body(string name, string tag, Type script)
    {
        // Player and Enemy share this body: a Rigidbody, a sphere collider, a sound source, an
        // Animation and their movement script, with the tag set so they can be looked up by tag.
        GameObject go = Obj(name, null, typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(Animation), script);
        go.tag = tag;
        return go;
    }

    static void Prefabs()
    {
        Engine.RegisterPrefab("Prefabs/Manager/SoundManager", () =>
        {
            // Two AudioSources, and Program.Show reads the first one as music.
            GameObject go = Obj("SoundManager", null, typeof(AudioSource), typeof(AudioSource), typeof(SoundManager));
            go.GetComponent<SoundManager>().efxSources = Clips("crash_pong", "falling_water", "buff");
            go.GetComponent<SoundManager>().musicSources = Clips("title");
            return go;
        });
        // HttpHelper goes on the same object as NetworkManager, added before it.
        Engine.RegisterPrefab("Prefabs/Manager/NetworkManager", () => Obj("NetworkManager", null, typeof(HttpUtility.HttpHelper), typeof(NetworkManager)));
        Engine.RegisterPrefab("Prefabs/Player", () => Body("Player", "Player", typeof(CharacterMove)));
        Engine.RegisterPrefab("Prefabs/Enemy", () => Body("Enemy", "Enemy", typeof(EnemyMove)));
        Engine.RegisterPrefab("Prefabs/Item", () =>
        {
            GameObject go = Obj("Item", null, typeof(SphereCollider), typeof(Item));
            // A trigger collider, so touching an item raises trigger messages instead of a
            // physical contact.
            go.GetComponent<SphereCollider>().isTrigger = true;
            return go;
        });
        Engine.RegisterPrefab("Prefabs/RankItem", () =>
        {
            // A ranking row: a Grade label holding an Image, then Name and Score labels.
            Transform row = UI("RankItem", null).transform;
            Picture("Image", Label("Grade", row), Color.zero);
            Label("Name", row);
            Label("Score", row);
            return row.gameObject;
        });
        // Each effect prefab is an empty object; foreach gives each pass its own variable, so
        // every lambda builds its own effect name and not the last one.
        foreach (string effect in new[] { "Dust", "Fever", "Collided", "Water", "Create" })
            Engine.RegisterPrefab("Prefabs/Effect/" + effect, () => Obj(effect, null));
    }

    /// <summary>Build index 0: makes the persistent managers; a touch goes to the title.</summary>
    static void FirstScreen()
    {
        Obj("DontDestory", null, typeof(DontDestory));
        Event events = Obj("Event", null, typeof(Event)).GetComponent<Event>();
        Transform root = UI("FirstScreen", null).transform;
        // The whole first screen is one button, and clicking TouchToStart calls Event.GotoMain.
        Btn("TouchToStart", root, events.GotoMain);
    }

    /// <summary>Build index 1: title music, the menu and the options panel.</summary>
    static void Title()
    {
        Obj("Main", null, typeof(Main));
        Event events = Obj("Event", null, typeof(Event)).GetComponent<Event>();
        Transform root = UI("Title", null).transform;
        Btn("StartGame", root, events.StartGame);
        Btn("Ranking", root, events.Ranking);
        Btn("Exit", root, events.Exit);
        // The panel is active while its children are added and is switched off at the end of this
        // builder; the engine wakes only objects active when the scene build ends, so OptionUI
        // wakes the first time OptionButton opens the panel.
        GameObject option = UI("Option", root, typeof(OptionUI));
        Btn("OptionButton", root, () => option.SetActive(true));
        Bar("SoundBar", option.transform, events.SoundVolume);
        Bar("BgmBar", option.transform, events.BGMVolume);
        // Each vibrate choice is a button with a white Image child.
        Picture("Image", Btn("OnCheck", option.transform, events.VibrateOn), Color.white);
        Picture("Image", Btn("OffCheck", option.transform, events.VibrateOff), Color.white);
        Btn("Close", option.transform, () => option.SetActive(false));
        option.SetActive(false);
    }

    /// <summary>Build index 2: the round, with the stage low enough for the scripts' height checks.</summary>
    static void Round()
    {
        Obj("GameManager", null, typeof(GameManager));
        Obj("CharacterManager", null, typeof(CharacterManager));
        // Three enemy kinds, all from the Enemy prefab, rising in power (6, 8, 10), mass, speed
        // and scale, with _startTime 0, 10 and 20.
        Obj("EnemyManager", null, typeof(EnemyManager)).GetComponent<EnemyManager>()._EnemyInfo = new List<EnemyInfo>
        {
            new EnemyInfo { _enemyPrefabStr = "Prefabs/Enemy", _power = 6, _mass = 1, _startTime = 0, _moveSpeed = 2, _baseScale = 1 },
            new EnemyInfo { _enemyPrefabStr = "Prefabs/Enemy", _power = 8, _mass = 1.5f, _startTime = 10, _moveSpeed = 2.5f, _baseScale = 1.2f },
            new EnemyInfo { _enemyPrefabStr = "Prefabs/Enemy", _power = 10, _mass = 2, _startTime = 20, _moveSpeed = 3, _baseScale = 1.5f },
        };
        Obj("ItemManager", null, typeof(ItemManager));
        Event events = Obj("Event", null, typeof(Event)).GetComponent<Event>();
        // One object carries both camera scripts.
        ThirdCamera camera = Obj("Camera", null, typeof(ThirdCamera), typeof(MainCamera)).GetComponent<ThirdCamera>();
        // Private fields that the inspector would fill are set by reflection; a name that matches
        // no private instance field of ThirdCamera makes GetField return null and the loop throw.
        foreach (var (field, value) in new[] { ("_BaseShakeIntensity", 0.3f), ("_BaseShakeDecay", 0.03f) })
            typeof(ThirdCamera).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(camera, value);

        GameObject stage = Obj("Stage", null, typeof(BoxCollider));
        stage.tag = "Stage";
        // The box is 1 high and centred at y -1.5, so its top is at y -1, below the items
        // ItemManager places at y -0.5; its width of 16 gives a half-width of 8, wider than the ±7
        // range items are spread over.
        stage.transform.position = new Vector3(0, -1.5f, 0);
        stage.GetComponent<BoxCollider>().size = new Vector3(16, 1, 16);
        // A wide trigger under the stage, spanning y -6 to -4, so whatever falls off the stage
        // enters a trigger that carries Death.
        GameObject water = Obj("Water", null, typeof(BoxCollider), typeof(Death));
        water.transform.position = new Vector3(0, -5, 0);
        water.GetComponent<BoxCollider>().size = new Vector3(200, 2, 200);
        water.GetComponent<BoxCollider>().isTrigger = true;

        Transform ui = UI("UI", null).transform;
        Transform window = UI("TBWindow", ui).transform;
        Btn("YesButton", window, null);
        Btn("NoButton", window, null);
        foreach (string msg in new[] { "Msg2", "Msg3", "Msg4", "Msg5" }) Label(msg, window);
        // The window starts hidden, and its Msg labels start empty.
        window.gameObject.SetActive(false);
        Transform pause = UI("Pause", ui).transform;
        Btn("Resume", pause, events.Resume);
        Btn("Restart", pause, events.Restart);
        Btn("EndGame", pause, events.EndGame);
        pause.gameObject.SetActive(false);
        Transform ingame = UI("Ingame", ui).transform;
        Label("PlayTime", ingame, "0");
        Label("Kill", ingame, "0");
        // The combo text is a child named Text under Combo, not a label named Combo.
        Label("Text", UI("Combo", ingame).transform);
        Btn("PauseButton", ingame, events.Pause);
        // L and R are half-transparent Images, not Buttons; registering them in Holds is what lets
        // Program's click press and release them.
        Holds[Picture("L", ingame, new Color(1, 1, 1, 0.5f)).gameObject] = (events.LeftDown, events.LeftUp);
        Holds[Picture("R", ingame, new Color(1, 1, 1, 0.5f)).gameObject] = (events.RightDown, events.RightUp);
        Transform ready = UI("Ready", ui).transform;
        // Countdown pictures in the order 3, 2, 1, Start.
        foreach (string count in new[] { "3", "2", "1", "Start" }) Picture(count, ready, Color.white);
        Transform buff = UI("Buff", ui).transform;
        // The children come in the order Powerup, Slow, Fever, the same order as the indices 0, 1
        // and 2 that ItemManager passes to UIManager.BuffImage.
        foreach (string kind in new[] { "Powerup", "Slow", "Fever" }) Picture(kind, buff, Color.white);
    }

    /// <summary>Loaded additively over the title by NetworkManager.</summary>
    static void RankingBoard()
    {
        Event events = Obj("Event", null, typeof(Event)).GetComponent<Event>();
        Transform panel = UI("Panel", UI("Canvas", null).transform).transform;
        // The warning starts hidden.
        Label("SameNameWarning", panel, "This name is on the board already").gameObject.SetActive(false);
        GameObject name = UI("NameForRanking", panel, typeof(InputField), typeof(CharacterLimit));
        CharacterLimit limit = name.GetComponent<CharacterLimit>();
        limit._inputField = name.GetComponent<InputField>();
        // Every text change calls CharacterLimit.onChangeInput, as inspector wiring would; the
        // listener ignores the new text itself.
        limit._inputField.onValueChanged.AddListener(text => limit.onChangeInput());
        Label("MyName", panel);
        Label("MyScore", panel);
        GridLayoutGroup grid = UI("ScrollContents", panel, typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>();
        // Rows are 400 by 50, with 10 between them vertically.
        grid.cellSize = new Vector2(400, 50);
        grid.spacing = new Vector2(0, 10);
        UI("Scrollbar", panel);
        Btn("Send", panel, events.SendName);
        Btn("Close", panel, events.CloseRanking);
        // The Ranking script gets three sprites, in the order gold, silver, bronze.
        Obj("RankingBoard", null, typeof(Ranking)).GetComponent<Ranking>().Rank123 =
            new[] { new Sprite { name = "gold" }, new Sprite { name = "silver" }, new Sprite { name = "bronze" } };
    }
}
