/*
 * Base for grid pillars. IsUp is the logical state the player checks to decide whether a tile is
 * walkable, and PositionPillar slides the object toward the matching height. Subclasses set IsUp
 * by their own rules and call PositionPillar from Update while the game is Active.
 */
using System;
using UnityEngine;

public abstract class Pillar : MonoBehaviour
{
    [Header("Pillar Movement Info")]
    public float DownY;
    public float UpY = 2f;
    public bool IsUp;
    public bool StartingUp;
    public bool PlayerOccupied;
    public float MoveSpeed = 10f;
    public Vector3 UpPosition;
    public Vector3 DownPosition;
    public int XLocation;
    public int ZLocation;

    public PillarTypes PillarType;
    private float delay = 0f;


    #region Functionality

    //Sets the initial values for the Pillar
    public void InitPillar()
    {
        // Only pillars that start down get a random delay of 0 to 0.4 s before their first
        // movement.
        if(!IsUp) delay = UnityEngine.Random.Range(0f, .4f);
        DownPosition = transform.position;
        DownPosition.y = DownY;
        UpPosition = transform.position;
        UpPosition.y = UpY;
        // Grid coordinates truncate the spawn position, e.g. x 3.9 maps to column 3, and are used
        // to index GameManager.pillars.
        XLocation = (int)transform.position.x;
        ZLocation = (int)transform.position.z;
    }

    //Updates the position of the gameObject every frame
    public void PositionPillar()
    {
        // The delay only counts down while PositionPillar is being called, i.e. while the game is
        // Active.
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }

        
        // IsUp changes at once while the object catches up over several frames, so the player may
        // step onto a pillar that is still rising.
        if (IsUp)
        {
            // Moves at MoveSpeed units per second and stops exactly on the target; e.g. UpY 2,
            // DownY 0 and MoveSpeed 10 give a 0.2 s trip.
            transform.position = Vector3.MoveTowards(transform.position, UpPosition, MoveSpeed * Time.deltaTime);
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, DownPosition, MoveSpeed * Time.deltaTime);
        }
    }

    //Destroys the pillar
    public void DestroyPillar()
    {
        Destroy(gameObject);
    }
    #endregion
}
