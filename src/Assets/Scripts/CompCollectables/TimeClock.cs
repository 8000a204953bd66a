/*
 * Spinning pickup that adds TimeAdjustment seconds, 5 by default, to the game timer when a Player
 * enters its trigger, then destroys itself.
 */
using UnityEngine;

public class TimeClock : Collectable
{
    public float TimeAdjustment = 5f;

    public override void OnPickUp()
    {
        GameManager.Instance.GameTimerSeconds += TimeAdjustment;
        DestroyCollectable();
    }

    private void Update() {
        if(GameManager.Instance.CurrentState == GameState.Active)
        {
            Spin();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Player>())
        {
            OnPickUp();
        }
    }

    void Spin()
    {
        transform.Rotate(0, 90f * Time.deltaTime, 0);
    }
}
