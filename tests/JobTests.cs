// One short test for each job of the game, played through examples/Play's scenes and prefabs.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    internal static GameManager G => GameManager.Instance;

    // A game started from the main menu, seeded so that it repeats.
    internal static Session Play(int seed = 1)
    {
        var session = new Session(seed);
        session.Do("Submit");
        return session;
    }

    internal static string Hud(string name) => G.GameUI.transform.Find(name).GetComponent<Text>().text;

    internal static GameObject Selected() => GameObject.Find("EventSystem").GetComponent<EventSystem>().currentSelectedGameObject;

    // Puts a fresh pillar of the stage's prefab on a tile, as the spawner does.
    internal static Pillar Put(PillarTypes type, int x, int z, bool up)
    {
        G.pillars[x, z].DestroyPillar();
        var pillar = Object.Instantiate(G.CurrentStage.PillarPrefabs.Find(i => i.Type == type).Prefab, new Vector3(x, -5, z), Quaternion.identity);
        pillar.InitPillar();
        pillar.IsUp = pillar.StartingUp = up;
        return G.pillars[x, z] = pillar;
    }

    [Fact]
    public void MainMenuSelectsStartSubmitStartsAndQuitEnds()
    {
        var session = new Session(1);
        Assert.Equal(GameState.MainMenu, G.CurrentState);
        Assert.Equal("Start", Selected().name);
        session.Do("click Quit");
        Assert.True(session.Quit);
        session.Do("Submit");
        Assert.Equal(GameState.Active, G.CurrentState);
    }

    [Fact]
    public void StartGameBuildsTheBoard()
    {
        var session = new Session(1);
        G.transform.Find("StartMenu").GetComponent<StartMenuUI>().StartGame("ROLLING");
        session.Do("wait 3");
        Assert.Equal(GameState.MainMenu, G.CurrentState);
        session.Do("Submit");
        Assert.Equal("FadeIn", G.FadeCanvas.GetComponent<Animator>().playing);
        Assert.NotSame(Scenes.StartingStage, G.CurrentStage);
        Assert.Equal(100, G.pillars.Cast<Pillar>().Count(p => p));
        Assert.Same(G.CurrentStart, G.pillars[0, 0]);
        Assert.True(G.CurrentStart.PlayerOccupied);
        Assert.Contains(G.CurrentGoal, G.pillars.Cast<Pillar>());
        var under = G.pillars[(int)G.ActiveKey.transform.position.x, (int)G.ActiveKey.transform.position.z];
        Assert.True(under.StartingUp && under.PillarType != PillarTypes.Goal && under.PillarType != PillarTypes.Starting);
        Assert.InRange(G.GameTimerSeconds, 19, 20);
        Assert.Equal(1, G.StageNum);
        Assert.Equal(GameState.Active, G.CurrentState);
    }

    [Fact]
    public void HudShowsTimerSpeedStageAndPowerups()
    {
        var session = Play();
        G.NumFlips = 3;
        session.Do("wait 1");
        Assert.Equal(("00:18", Color.white), (Hud("Timer"), G.GameUI.transform.Find("Timer").GetComponent<Text>().color));
        Assert.Equal(("Speed\n100%", "Stage: 0001", "00", "03", "00"), (Hud("SpeedText"), Hud("StageNum"), Hud("Resets"), Hud("Flips"), Hud("Generates")));
        Time.timeScale = 2;
        session.Do("wait 0.1");
        Assert.Equal(Color.red, G.GameUI.transform.Find("Timer").GetComponent<Text>().color);
        Time.timeScale = 0.5f;
        session.Do("wait 0.1");
        Assert.Equal(Color.blue, G.GameUI.transform.Find("Timer").GetComponent<Text>().color);
        session.Do("Pause");
        Assert.False(G.GameUI.gameObject.activeSelf);
    }

    [Fact]
    public void MoveTakesOneTileAndInvokesOnPlayerMove()
    {
        var session = Play();
        int moves = 0;
        G.OnPlayerMove.AddListener(() => moves++);
        Put(PillarTypes.Static, 1, 0, true);
        session.Do("right");
        Assert.Equal(new Vector3(1, 3.6f, 0), G.ActivePlayer.transform.position);
        Assert.True(G.pillars[1, 0].PlayerOccupied);
        Assert.False(G.pillars[0, 0].PlayerOccupied);
        Assert.Equal(1, moves);
    }

    [Fact]
    public void PillarsAnswerEachMove()
    {
        var session = Play();
        var oneUse = Put(PillarTypes.OneUse, 1, 0, true);
        var close = Put(PillarTypes.Close, 2, 0, true);
        var nearFar = Put(PillarTypes.Far, 1, 1, true);
        var far = Put(PillarTypes.Far, 6, 6, true);
        var tick = (TickPillar)Put(PillarTypes.Tick, 6, 7, true);
        session.Do("right");
        Assert.Equal((true, false, true, false), (oneUse.IsUp, close.IsUp, nearFar.IsUp, far.IsUp));
        Assert.Equal("2", tick.transform.Find("TickUI").Find("TickText").GetComponent<Text>().text);
        session.Do("left");
        Assert.Equal((false, false, false, true), (oneUse.IsUp, close.IsUp, nearFar.IsUp, far.IsUp));
        tick.PlayerOccupied = true;
        G.Flip(0, 0);
        Assert.True(tick.IsUp);
        tick.PlayerOccupied = false;
        G.Flip(0, 0);
        Assert.False(tick.IsUp);
    }

    [Fact]
    public void KeyIsPickedUpFollowsAndRaisesTheGoal()
    {
        var session = Play();
        Put(PillarTypes.Static, 1, 0, true);
        Put(PillarTypes.Static, 2, 0, true);
        G.ActiveKey.transform.position = new Vector3(1, 3.8f, 0);
        Assert.False(G.CurrentGoal.IsUp);
        session.Do("right");
        Assert.True(G.ActivePlayer.HasKey);
        Assert.True(G.ActiveKey.GetComponent<AudioSource>().isPlaying);
        session.Do("right");
        session.Do("wait 1");
        Assert.InRange(Vector3.Distance(G.ActiveKey.transform.position, G.ActivePlayer.transform.position), 0.5f, 1.2f);
        Assert.True(G.CurrentGoal.IsUp);
        Assert.True(G.CurrentGoal.transform.Find("Glow").gameObject.activeSelf);
    }

    [Fact]
    public void StandingOnTheGoalCompletesTheRound()
    {
        var session = Play();
        var oldGoal = G.CurrentGoal;
        G.CurrentGoal = (GoalPillar)Put(PillarTypes.Goal, 1, 0, false);
        G.ActivePlayer.HasKey = true;
        session.Do("wait 0.2");
        float timer = G.GameTimerSeconds;
        session.Do("right");
        Assert.Equal((2, 1, false), (G.StageNum, G.NumFlips, G.ActivePlayer.HasKey));
        Assert.InRange(G.GameTimerSeconds, timer + 9, timer + 10);
        Assert.IsType<StartingPillar>(G.pillars[1, 0]);
        Assert.False(oldGoal);
        Assert.True(G.ActiveKey);
        Assert.Equal(12, G.CurrentStage.PillarPrefabs.Find(i => i.Type == PillarTypes.Static).RandoWeight);
        Assert.Equal(22, Scenes.StartingStage.PillarPrefabs.Find(i => i.Type == PillarTypes.Static).RandoWeight);
    }

    [Fact]
    public void FlipUsesAFlipAndAnswersLikeAMove()
    {
        var session = Play();
        var far = Put(PillarTypes.Far, 6, 6, true);
        G.NumFlips = 1;
        float timer = G.GameTimerSeconds;
        session.Do("Flip");
        Assert.Equal(0, G.NumFlips);
        Assert.InRange(G.GameTimerSeconds, timer - 1, timer);
        Assert.False(far.IsUp);
    }

    [Fact]
    public void GenerateTurnsThePillarsIntoTheReplacer()
    {
        var session = Play();
        G.NumGenerates = 1;
        session.Do("Generate");
        Assert.Equal((0, 0), (G.NumGenerates, G.StageNum));
        Assert.Empty(Object.FindObjectsOfType<ObjectChangingSphere>());
        var types = G.pillars.Cast<Pillar>().Select(p => p.PillarType).ToList();
        Assert.Equal((98, 1, 1), (types.Count(t => t == PillarTypes.Static), types.Count(t => t == PillarTypes.Starting), types.Count(t => t == PillarTypes.Goal)));
        Assert.All(G.pillars.Cast<Pillar>(), p => Assert.True(p));
    }

    [Fact]
    public void ResetPutsBoardPlayerAndKeyBack()
    {
        var session = Play();
        var close = Put(PillarTypes.Close, 2, 0, true);
        Put(PillarTypes.Static, 1, 0, true);
        var keyPlace = G.ActiveKey.OriginalPos;
        G.ActivePlayer.HasKey = true;
        G.NumResets = 1;
        session.Do("right");
        Assert.False(close.IsUp);
        session.Do("Reset");
        Assert.Equal((0, 0f, 0f), (G.NumResets, G.ActivePlayer.transform.position.x, G.ActivePlayer.transform.position.z));
        Assert.True(G.pillars[0, 0].PlayerOccupied);
        Assert.False(G.pillars[1, 0].PlayerOccupied);
        Assert.True(close.IsUp);
        Assert.False(G.ActivePlayer.HasKey);
        Assert.Equal(keyPlace.x, G.ActiveKey.transform.position.x);
    }

    [Fact]
    public void TimerEndsTheGameAndTheMenuStartsAnother()
    {
        var session = Play();
        Time.timeScale = 0.5f;
        session.Do("wait 2");
        Assert.InRange(G.GameTimerSeconds, 18, 19);
        Time.timeScale = 1;
        session.Do("wait 20");
        Assert.Equal(GameState.GameOver, G.CurrentState);
        Assert.Equal("FINAL SCORE\n0001", G.transform.Find("GameOver").Find("ScoreBox").Find("Score").GetComponent<Text>().text);
        Assert.Equal("MainMenu", Selected().name);
        session.Do("Submit");
        Assert.Equal(GameState.MainMenu, G.CurrentState);
        Assert.Equal("Start", Selected().name);
        session.Do("Submit");
        Assert.Equal((GameState.Active, 1), (G.CurrentState, G.StageNum));
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        G.CurrentState = GameState.GameOver;
        session.Do("wait 0.1");
        session.Do("click Quit");
        Assert.True(session.Quit);
    }

    [Fact]
    public void PauseStopsTimerAndBoardUntilCancel()
    {
        var session = Play();
        session.Do("Pause");
        float timer = G.GameTimerSeconds;
        session.Do("right");
        session.Do("wait 2");
        Assert.Equal((GameState.Paused, timer), (G.CurrentState, G.GameTimerSeconds));
        Assert.True(G.transform.Find("Pause").gameObject.activeSelf);
        Assert.Equal(0f, G.ActivePlayer.transform.position.x);
        session.Do("Cancel");
        Assert.Equal(GameState.Active, G.CurrentState);
    }

    [Fact]
    public void CollectablesDropAndAnswerTheirTouch()
    {
        var session = Play();
        Object.FindObjectsOfType<CollectableSpawner>()[0].SpawnChance = 100;
        session.Do("wait 3");
        Assert.Single(Object.FindObjectsOfType<Collectable>(), c => !(c is Key));
        Put(PillarTypes.Static, 1, 0, true);
        Object.Instantiate(Scenes.Items[0], new Vector3(1, 3.8f, 0), Quaternion.identity);
        float timer = G.GameTimerSeconds;
        session.Do("right");
        Assert.InRange(G.GameTimerSeconds, timer + 4, timer + 5);
        var slow = Object.Instantiate((SlowTime)Scenes.Items[1]);
        Object.Instantiate(slow);
        session.Do("wait 3");
        Assert.Single(Object.FindObjectsOfType<SlowTime>());
        session.Do("left");
        session.Do("wait 6");
        Assert.False(slow);
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void PuzzleEventSpeedsTheGameForItsDuration()
    {
        var session = Play();
        var handler = G.GetComponent<PuzzleEventHandler>();
        handler.EventTimer = 0.1f;
        session.Do("wait 1");
        Assert.Equal(1.05f + 0.002f, Time.timeScale, 4);
        Assert.InRange(handler.EventTimer, 59, 120);
        session.Do("Pause");
        Assert.Equal(1f, Time.timeScale);
        session.Do("Cancel");
        session.Do("wait 10");
        Assert.Empty(Object.FindObjectsOfType<HasteMode>());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DayTurnsToEveningNightAndMorning()
    {
        var session = Play();
        var light = GameObject.Find("Light");
        var dayNight = light.GetComponent<DayNightController>();
        dayNight.DaySpeed = dayNight.EveningSpeed = dayNight.NightSpeed = dayNight.MorningSpeed = 1;
        float[] Hsv()
        {
            Color.RGBToHSV(light.GetComponent<Light>().color, out var h, out var s, out var v);
            return new[] { s, v };
        }
        session.Do("wait 0.5");
        Assert.Equal(new[] { 0.5f, 1f }, Hsv(), (a, b) => System.Math.Abs(a - b) < 0.1f);
        session.Do("wait 1");
        Assert.Equal(new[] { 1f, 0.5f }, Hsv(), (a, b) => System.Math.Abs(a - b) < 0.1f);
        session.Do("wait 1");
        Assert.Equal(new[] { 0.5f, 0f }, Hsv(), (a, b) => System.Math.Abs(a - b) < 0.1f);
        session.Do("wait 1");
        Assert.Equal(new[] { 0f, 0.5f }, Hsv(), (a, b) => System.Math.Abs(a - b) < 0.1f);
    }

    [Fact]
    public void SpawnSinglesRebuildsThePlayersRowAndColumn()
    {
        var session = Play();
        Put(PillarTypes.Static, 1, 0, true);
        Put(PillarTypes.Static, 1, 1, true);
        session.Do("right");
        session.Do("up");
        var before = (Pillar[,])G.pillars.Clone();
        G.ActiveKey.DestroyCollectable();
        session.Do("wait 0.1");
        PillarSpawner.MODE_PERSIST_SpawnSingles(G.CurrentStage, G.pillars);
        session.Do("wait 0.1");
        Assert.Same(G.CurrentStart, G.pillars[1, 1]);
        Assert.IsType<StaticPillar>(G.pillars[0, 0]);
        Assert.Same(G.CurrentGoal, G.pillars[G.CurrentGoal.XLocation, G.CurrentGoal.ZLocation]);
        for (int i = 0; i < 10; i++)
            Assert.True(G.pillars[1, i] != before[1, i] && G.pillars[i, 1] != before[i, 1]);
        Assert.Equal(before[5, 5], G.pillars[5, 5]);
        Assert.True(G.ActiveKey);
    }

    [Fact]
    public void GetPillarByIndexCountsAlongTheStagesRows()
    {
        Play();
        Assert.Same(G.pillars[3, 2].gameObject, G.GetPillarByIndex(23));
        Assert.Same(G.pillars[0, 0].gameObject, G.GetPillarByIndex(0));
        var session = new Session(1);
        G.StartingStage = Object.Instantiate(Scenes.StartingStage);
        (G.StartingStage.XTiles, G.StartingStage.ZTiles) = (12, 5);
        session.Do("Submit");
        Assert.Same(G.pillars[11, 4].gameObject, G.GetPillarByIndex(59));
        Assert.Null(G.GetPillarByIndex(60));
    }
}
