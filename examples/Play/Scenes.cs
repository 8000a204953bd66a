// The host's part: builds the prefabs, the Stage asset and the scenes Start and RandomPuzzle in
// code, as the Unity player loads them from the project's assets.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scenes builds in code the objects the game looks up by name. The prefabs and the Stage are built
/// once per process and kept in the static fields. The scenes are rebuilt each time Host loads one
/// through Build.
/// </summary>
public static class Scenes
{
    public static Stage StartingStage;
    public static Player PlayerPrefab;
    /// <summary>
    /// The same list objects are handed to the components (PEvents and Items), not copies.
    /// </summary>
    public static List<PuzzleEvent> Events;
    public static List<Collectable> Items;

    public static void Install()
    {
        // The null check makes later Sessions in the same process reuse the first set of prefabs.
        if (StartingStage == null) BuildPrefabs();
        Host.SceneBuilder = Build;
    }

    static void Build(string scene)
    {
        // Any other scene name builds nothing.
        if (scene == "Start") BuildStart();
        if (scene == "RandomPuzzle") BuildRandomPuzzle();
    }

    /// <summary>
    /// A radius of 0 adds no collider. Haste and TimeSlow therefore have none, and the stub
    /// Raycast, which tests only sphere colliders, cannot hit them.
    /// </summary>
    static T Prefab<T>(string name, float radius) where T : Component
    {
        var go = Host.Prefab(name);
        if (radius > 0) go.AddComponent<SphereCollider>().radius = radius;
        return go.AddComponent<T>();
    }

    static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Names the prefab after the enum value, for example "GoalPillar", and gives it a 0.4
    /// collider.
    /// </summary>
    static T Pillar<T>(PillarTypes type) where T : Pillar
    {
        var pillar = Prefab<T>(type + "Pillar", 0.4f);
        pillar.PillarType = type;
        return pillar;
    }

    /// <summary>
    /// GlobalMaxWeight always starts equal to MaxWeight.
    /// </summary>
    static PillarInfo Info(Pillar prefab, int weight, int maxWeight, int levelIncrease) => new PillarInfo
    {
        Type = prefab.PillarType, Prefab = prefab, RandoWeight = weight, MaxWeight = maxWeight,
        LevelIncrease = levelIncrease, GlobalMaxWeight = maxWeight
    };

    // The pillars' tops stand at y 2 when up; the player, the key and items float above them,
    // so that the player touches the key or an item only on its tile.
    static void BuildPrefabs()
    {
        var goal = Pillar<GoalPillar>(PillarTypes.Goal);
        // The Glow, TickUI/TickText and Base children are looked up by name. TickText must stay
        // two levels down, because Screen walks to it with Transform.Find one level at a time.
        Child(goal, "Glow");
        var tick = Pillar<TickPillar>(PillarTypes.Tick);
        Child(Child(tick, "TickUI").transform, "TickText").AddComponent<Text>();
        var stone = Pillar<StaticPillar>(PillarTypes.Static);
        Child(stone, "Base").AddComponent<Renderer>();

        var key = Prefab<Key>("Key", 0.4f);
        key.gameObject.AddComponent<AudioSource>();

        // Stage is a ScriptableObject, so Instantiate copies its fields into a new asset rather
        // than cloning a game object.
        StartingStage = ScriptableObject.CreateInstance<Stage>();
        StartingStage.name = "StartingStage";
        StartingStage.KeyPrefab = key;
        StartingStage.PillarPrefabs = new List<PillarInfo>
        {
            Info(Pillar<ClosePillar>(PillarTypes.Close), 10, 10, 0),
            Info(Pillar<FarPillar>(PillarTypes.Far), 2, 10, 1),
            Info(Pillar<OneUsePillar>(PillarTypes.OneUse), 1, 8, 2),
            Info(Pillar<StartingPillar>(PillarTypes.Starting), 0, 0, 0),
            Info(goal, 0, 0, 0),
            Info(Pillar<UsedPillar>(PillarTypes.Used), 0, 4, 5),
            Info(tick, 0, 6, 3),
            Info(stone, 22, 22, 0),
            Info(Pillar<TimeTogglePillar>(PillarTypes.TimeToggle), 0, 6, 4),
        };

        // The player prefab starts at y 3.6 with a 0.4 collider.
        PlayerPrefab = Prefab<Player>("Player", 0.4f);
        PlayerPrefab.transform.position = new Vector3(0, 3.6f, 0);
        // The growing sphere carries the static pillar prefab as its replacement. While a sphere
        // exists, Session.Busy keeps the frames running.
        var sphere = Prefab<ObjectChangingSphere>("ReplacerSphere", 0.5f);
        sphere.GrowSpeed = 10;
        sphere.Replacer = stone.gameObject;
        PlayerPrefab.ReplacerSpherePrefab = sphere.gameObject;

        // Two HasteMode prefabs are made. Only haste goes into the event list. The slow one, with
        // HasteValue 0.5, is reached through the SlowTime item.
        var haste = Prefab<HasteMode>("Haste", 0);
        haste.PEName = "Haste";
        var slow = Prefab<HasteMode>("TimeSlow", 0);
        slow.PEName = "Time slow";
        slow.HasteValue = 0.5f;
        Events = new List<PuzzleEvent> { haste };
        var slowTime = Prefab<SlowTime>("SlowTime", 0.4f);
        slowTime.TimeSlowEvent = slow;
        // The CollectableSpawner in RandomPuzzle spawns from these two items.
        Items = new List<Collectable> { Prefab<TimeClock>("TimeClock", 0.4f), slowTime };
    }

    static GameObject Canvas(Component parent, string name)
    {
        var go = Child(parent, name);
        go.AddComponent<Canvas>();
        return go;
    }

    static GameObject Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        var go = Child(parent.transform, name);
        go.AddComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    /// <summary>
    /// Each canvas is a direct child of GameManager, which is exactly what Screen lists. Button
    /// names are what "click" finds. Two buttons are named Quit; when both are active,
    /// GameObject.Find returns the first one it meets.
    /// </summary>
    static void BuildStart()
    {
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.StartingStage = StartingStage;
        manager.PlayerPrefab = PlayerPrefab;
        manager.gameObject.AddComponent<PuzzleEventHandler>().PEvents = Events;
        Canvas(manager, "FadeCanvas").AddComponent<Animator>();
        var hud = Canvas(manager, "GameUI");
        foreach (var name in new[] { "Timer", "SpeedText", "StageNum", "Resets", "Flips", "Generates" })
            Child(hud.transform, name).AddComponent<Text>();
        var menu = Canvas(manager, "StartMenu").AddComponent<StartMenuUI>();
        menu.DefaultSelected = Button(menu.gameObject, "Start", () => menu.StartGame("PERSIST"));
        Button(menu.gameObject, "Quit", menu.QuitGame);
        var over = Canvas(manager, "GameOver").AddComponent<GameOverUI>();
        Child(Child(over, "ScoreBox").transform, "Score").AddComponent<Text>();
        over.DefaultSelected = Button(over.gameObject, "MainMenu", over.EndGame);
        Button(over.gameObject, "Quit", over.QuitGame);
        Canvas(manager, "Pause");
        // The EventSystem is a root named "EventSystem", the name Screen finds it by to read the
        // selection.
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    static void BuildRandomPuzzle()
    {
        // The light carries a DayNightController with fixed phase speeds.
        var light = new GameObject("Light");
        light.AddComponent<Light>();
        var dayNight = light.AddComponent<DayNightController>();
        dayNight.DaySpeed = 60;
        dayNight.EveningSpeed = 30;
        dayNight.NightSpeed = 60;
        dayNight.MorningSpeed = 30;
        new GameObject("CollectableSpawner").AddComponent<CollectableSpawner>().Items = Items;
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }
}
