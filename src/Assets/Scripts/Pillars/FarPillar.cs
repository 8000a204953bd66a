/*
 * Pillar that flips up or down on a player move only while the player is neither on it nor on any
 * of its four orthogonal neighbours, so it stays put when the player is close. It subscribes to
 * GameManager.OnPlayerMove in Start and unsubscribes in OnDestroy. Each Active frame it animates
 * toward its state.
 */
using UnityEngine;

public class FarPillar : Pillar
{

    // Start is called before the first frame update
    void Start()
    {
        InitPillar();
        GameManager.Instance.OnPlayerMove.AddListener(TogglePosition);
    }

    private void OnDestroy()
    {
        GameManager.Instance.OnPlayerMove.RemoveListener(TogglePosition);
    }

    // Update is called once per frame
    void Update()
    {
        if(GameManager.Instance.CurrentState == GameState.Active)
            PositionPillar();
    }

    public void TogglePosition()
    {
        // Any occupied tile in the cross returns before the toggle, and neighbours outside the
        // stage are skipped by the bounds checks. E.g. a player two tiles away lets it flip, but
        // one tile away does not.
        if (GameManager.Instance.pillars[XLocation, ZLocation].PlayerOccupied) return;
        if (XLocation - 1 >= 0)
            if (GameManager.Instance.pillars[XLocation - 1, ZLocation].PlayerOccupied) return;
        if (XLocation + 1 < GameManager.Instance.CurrentStage.XTiles)
            if (GameManager.Instance.pillars[XLocation + 1, ZLocation].PlayerOccupied) return;
        if (ZLocation - 1 >= 0)
            if (GameManager.Instance.pillars[XLocation, ZLocation - 1].PlayerOccupied) return;
        if (ZLocation + 1 < GameManager.Instance.CurrentStage.ZTiles)
            if (GameManager.Instance.pillars[XLocation, ZLocation + 1].PlayerOccupied) return;

        IsUp = !IsUp;
    }
}
