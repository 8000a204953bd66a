using UnityEngine;

public class UsedPillar : Pillar
{
    // Start is called before the first frame update
    void Start()
    {
        InitPillar();
    }

    // Update is called once per frame
    void Update()
    {
        // Forced down every frame, so Player.Move always rejects it.
        IsUp = false;
        if (GameManager.Instance.CurrentState == GameState.Active)
        {
            PositionPillar();
        }
    }
}
