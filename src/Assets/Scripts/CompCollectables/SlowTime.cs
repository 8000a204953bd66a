/*
 * Single pickup that circles the stage's outer edge and, when a Player touches it, hands its
 * TimeSlowEvent to the PuzzleEventHandler on the GameManager and destroys itself. Start places it
 * above the origin. Each Active frame it then spins and steps toward the corner indexed by
 * Position at height 3.8, advancing the index on arrival.
 */
using UnityEngine;

public class SlowTime : Collectable
{
    public static SlowTime Instance = null;
    public PuzzleEvent TimeSlowEvent;
    public int Position = 0;
    public float MoveSpeed = 5f;

    public override void OnPickUp()
    {
        GameManager.Instance.GetComponent<PuzzleEventHandler>().SetEvent(TimeSlowEvent);
        DestroyCollectable();
    }

    void Start()
    {
        transform.position = new Vector3(0, 10, 0);
        InitSingleton();
    }

    /// <summary>
    /// A later instance destroys its own GameObject, leaving Instance on the first one.
    /// </summary>
    void InitSingleton()
    {
        if(Instance == null)
        {
            Instance = this;
        }

        if(Instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    void Update()
    {
        if(GameManager.Instance.CurrentState == GameState.Active)
        {
            Spin();
            Move();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<Player>())
        {
            OnPickUp();
        }
    }

    void Spin()
    {
        transform.Rotate(0, 90f * Time.deltaTime, 0);
    }

    void Move()
    {
        Vector3 pos = new Vector3();

        // Corners in order are 0 at (XTiles-1, 0), 1 at (XTiles-1, ZTiles-1), 2 at (0, ZTiles-1)
        // and 3 at (0, 0), in x and z. For example, a 5 by 5 stage is circled through (4,0),
        // (4,4), (0,4), (0,0) and then repeats.
        switch(Position)
        {
            case 0:
                pos = new Vector3(GameManager.Instance.CurrentStage.XTiles-1, 3.8f, 0);

                transform.position = Vector3.MoveTowards(transform.position, pos, MoveSpeed * Time.deltaTime);

                // MoveTowards returns the target itself once it is within one step, so this
                // equality check is reached and Position advances.
                if(transform.position == pos)
                {
                    Position += 1;
                }
            break;
            case 1:
                pos = new Vector3(GameManager.Instance.CurrentStage.XTiles-1, 3.8f, GameManager.Instance.CurrentStage.ZTiles-1);

                transform.position = Vector3.MoveTowards(transform.position, pos, MoveSpeed * Time.deltaTime);

                if(transform.position == pos)
                {
                    Position += 1;
                }
            break;
            case 2:
                pos = new Vector3(0, 3.8f, GameManager.Instance.CurrentStage.ZTiles-1);

                transform.position = Vector3.MoveTowards(transform.position, pos, MoveSpeed * Time.deltaTime);

                if(transform.position == pos)
                {
                    Position += 1;
                }
            break;
            case 3:
                pos = new Vector3(0, 3.8f, 0);

                transform.position = Vector3.MoveTowards(transform.position, pos, MoveSpeed * Time.deltaTime);

                if(transform.position == pos)
                {
                    Position = 0;
                }
            break;
        }
    }

}
