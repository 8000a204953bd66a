/*
 * Pillar that alternates up and down each whole second of the game timer, with a random phase for
 * each pillar.
 */
using UnityEngine;

public class TimeTogglePillar : Pillar
{
    private bool isOdd;

    // Start is called before the first frame update
    void Start()
    {
        // Random.Range with int bounds excludes the upper bound, so this is an even choice between
        // 0 and 1.
        isOdd = Random.Range(0, 2) == 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.CurrentState == GameState.Active)
        {
            PositionPillar();
            TickTock();
        }
    }


    private void TickTock()
    {
        if (PlayerOccupied) return;
        // The timer is truncated to whole seconds. At 4.7 s an even-phase pillar is up and an
        // odd-phase pillar is down, and they swap at 5.0 s. While the pillar is occupied its state
        // is frozen, so it never drops under the player.
        if (!isOdd)
        {
            if((int)GameManager.Instance.GameTimerSeconds % 2 == 0)
            {
                IsUp = true;
            }
            else
            {
                IsUp = false;
            }
        }
        else
        {
            if ((int)GameManager.Instance.GameTimerSeconds % 2 != 0)
            {
                IsUp = true;
            }
            else
            {
                IsUp = false;
            }
        }
    }
}
