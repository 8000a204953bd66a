/*
 * Key pickup that is not consumed on contact. When a Player enters its trigger while the active
 * player has no key, it sets HasKey and plays its sound. From then on, each Active frame, it
 * trails that player while it keeps spinning and bobbing. InitKey must run after placement so that
 * a level reset can return the key to its spawn point.
 */
using UnityEngine;

public class Key : Collectable
{
    public Vector3 OriginalPos;
    public float FollowDistance = 1f;
    public float FollowSpeed = 5f;

    public void InitKey()
    {
        // ResetLevel in GameManager moves the key back to this stored position.
        this.OriginalPos = this.transform.position;
    }

    public override void OnPickUp()
    {
        GameManager.Instance.ActivePlayer.HasKey = true;
        this.GetComponent<AudioSource>().Play();
    }

    void Update()
    {
        if(GameManager.Instance.CurrentState == GameState.Active)
        {
            Follow();
            Spin();
            Bounce();
        }
    }

    void Follow()
    {
        if(GameManager.Instance.ActivePlayer.HasKey)
        {
            // The key moves only while it is farther than FollowDistance, so it settles about that
            // far from the player instead of sitting on them.
            if (Vector3.Distance(transform.position, GameManager.Instance.ActivePlayer.transform.position) > FollowDistance)
            {
                transform.position = Vector3.MoveTowards(transform.position, GameManager.Instance.ActivePlayer.transform.position, FollowSpeed * Time.deltaTime);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Player>() && !GameManager.Instance.ActivePlayer.HasKey)
        {
            OnPickUp();
        }
    }

    void Bounce()
    {
        transform.position += Vector3.up * Mathf.Sin(Time.timeSinceLevelLoad) / 300;
    }

    void Spin()
    {
        transform.Rotate(0, 90f * Time.deltaTime, 0);
    }
}
