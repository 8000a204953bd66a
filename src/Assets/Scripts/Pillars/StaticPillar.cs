using UnityEngine;

public class StaticPillar : Pillar
{
    // Start is called before the first frame update
    void Start()
    {
        InitPillar();
    }

    // Update is called once per frame
    void Update()
    {
        // Forced up and tinted red every frame, even outside the Active state.
        var emission = Color.red;
        
        transform.Find("Base").GetComponent<Renderer>().material.SetColor("_EmissionColor", emission);
        IsUp = true;
        if (GameManager.Instance.CurrentState == GameState.Active)
        {
            PositionPillar();
        }
    }
}
