/*
 * Pillar that stays up until the player has stood on it and then left, after which it goes down.
 */
using UnityEngine;

public class OneUsePillar : Pillar
{
    public Pillar Replacement;
    public bool Used;
    private int _xLocation;
    private int _zLocation;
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
        if (GameManager.Instance.CurrentState == GameState.Active)
        {
            // Until the pillar is used, IsUp is forced true every Active frame.
            if (!Used) IsUp = true;
            PositionPillar();
        }
    }

    public void TogglePosition()
    {
        // A move event that finds it occupied marks it Used, and the next move event that finds it
        // unoccupied drops it. Nothing here clears Used, so it stays down.
        if (PlayerOccupied) Used = true;
        if (!PlayerOccupied && Used) IsUp = false;
    }
}
