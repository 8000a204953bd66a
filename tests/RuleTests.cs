// The rules and branches that the jobs rest on.
using UnityEngine;
using Xunit;
using static JobTests;

public class RuleTests
{
    [Fact]
    public void FlipWithoutFlipsCostsFiveSecondsOrDoesNothing()
    {
        var session = Play();
        var far = Put(PillarTypes.Far, 6, 6, true);
        G.GameTimerSeconds = 12;
        session.Do("Flip");
        Assert.InRange(G.GameTimerSeconds, 6, 7);
        Assert.False(far.IsUp);
        G.GameTimerSeconds = 5;
        session.Do("Flip");
        Assert.InRange(G.GameTimerSeconds, 4, 5);
        Assert.False(far.IsUp);
    }

    [Fact]
    public void GenerateWithoutGeneratesCostsThirtySecondsOrDoesNothing()
    {
        var session = Play();
        G.GameTimerSeconds = 30;
        session.Do("Generate");
        Assert.Equal(1, G.StageNum);
        G.GameTimerSeconds = 40;
        session.Do("Generate");
        Assert.Equal(0, G.StageNum);
        Assert.InRange(G.GameTimerSeconds, 5, 10);
    }

    [Fact]
    public void ResetWithNoneLeftDoesNothing()
    {
        var session = Play();
        Put(PillarTypes.Static, 1, 0, true);
        session.Do("right");
        session.Do("Reset");
        Assert.Equal(1f, G.ActivePlayer.transform.position.x);
    }

    [Fact]
    public void MoveOffTheBoardOrOntoADownPillarIsRefused()
    {
        var session = Play();
        int moves = 0;
        G.OnPlayerMove.AddListener(() => moves++);
        Put(PillarTypes.Close, 0, 1, false);
        session.Do("left");
        session.Do("down");
        session.Do("up");
        Assert.Equal(new Vector3(0, 3.6f, 0), G.ActivePlayer.transform.position);
        Assert.Equal(0, moves);
    }

    [Fact]
    public void StaticUsedAndTimeTogglePillarsKeepTheirOwnRule()
    {
        var session = Play();
        var stone = Put(PillarTypes.Static, 5, 5, false);
        var used = Put(PillarTypes.Used, 6, 6, true);
        var toggle = Put(PillarTypes.TimeToggle, 7, 7, true);
        G.GameTimerSeconds = 10.5f;
        session.Do("wait 0.1");
        Assert.True(stone.IsUp);
        Assert.Equal(Color.red, stone.transform.Find("Base").GetComponent<Renderer>().material.GetColor("_EmissionColor"));
        Assert.False(used.IsUp);
        bool even = toggle.IsUp;
        session.Do("wait 1");
        Assert.NotEqual(even, toggle.IsUp);
        toggle.PlayerOccupied = true;
        session.Do("wait 1");
        Assert.NotEqual(even, toggle.IsUp);
    }

    [Fact]
    public void RoundsEarnAResetEachFourthStageAndAGenerateEachTenth()
    {
        var session = Play();
        G.StageNum = 4;
        G.StartCoroutine(G.CompleteRound());
        Assert.Equal((5, 1, 0, 1), (G.StageNum, G.NumResets, G.NumGenerates, G.NumFlips));
        session.Do("wait 0.1");
        G.StageNum = 10;
        G.StartCoroutine(G.CompleteRound());
        Assert.Equal((11, 1, 1, 2), (G.StageNum, G.NumResets, G.NumGenerates, G.NumFlips));
    }

    [Fact]
    public void SpawnWeightsGrowWithTheStage()
    {
        var stage = Object.Instantiate(Scenes.StartingStage);
        PillarSpawner.UpdateSpawnLogic(stage, 6);
        var weights = stage.PillarPrefabs.ConvertAll(i => i.RandoWeight);
        Assert.Equal(new[] { 10, 6, 3, 0, 0, 1, 2, 5, 1 }, weights);
    }

    [Fact]
    public void EventsRunOneAtATime()
    {
        var session = Play();
        var handler = G.GetComponent<PuzzleEventHandler>();
        handler.EventTimer = 0.1f;
        session.Do("wait 0.5");
        handler.EventTimer = 0;
        session.Do("wait 0.5");
        Assert.Single(Object.FindObjectsOfType<HasteMode>());
        handler.SetEvent(((SlowTime)Scenes.Items[1]).TimeSlowEvent);
        session.Do("wait 0.5");
        Assert.Single(Object.FindObjectsOfType<HasteMode>());
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void DropChanceRisesByTwentyAfterAMiss()
    {
        var session = Play();
        session.Do("wait 3");
        Assert.Equal(21, Object.FindObjectsOfType<CollectableSpawner>()[0].SpawnChance);
    }
}
