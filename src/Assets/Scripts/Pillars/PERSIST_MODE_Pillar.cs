using UnityEngine;

/// <summary>
/// Unlike the other pillars, Start neither calls InitPillar nor registers a move listener.
/// </summary>
public class PERSIST_MODE_Pillar : Pillar
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        ActivatePillar();
    }

    private void ActivatePillar()
    {
        if (GameManager.Instance.CurrentState == GameState.MainMenu)
        {

        }
    }
}
