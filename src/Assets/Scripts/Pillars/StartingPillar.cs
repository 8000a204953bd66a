using UnityEngine;

/// <summary>
/// Nothing here changes IsUp. It only moves toward its current state.
/// </summary>
public class StartingPillar : Pillar
{
    // Start is called before the first frame update
    void Start()
    {
        InitPillar();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.CurrentState == GameState.Active)
        {
            PositionPillar();
        }
    }

}
