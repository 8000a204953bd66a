using UnityEngine;

public class GoalPillar : Pillar
{
    // Start is called before the first frame update
    void Start()
    {
        InitPillar();
    }
    private void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.CurrentState == GameState.Active)
        {
            PositionPillar();
            // Checked every Active frame: raised with Glow shown only while the player holds the
            // key, otherwise lowered with Glow hidden.
            if (GameManager.Instance.ActivePlayer.HasKey)
            {
                IsUp = true;
                transform.Find("Glow").gameObject.SetActive(true);
            }
            else
            {
                IsUp = false;
                transform.Find("Glow").gameObject.SetActive(false);
            }
        }
    }

}
