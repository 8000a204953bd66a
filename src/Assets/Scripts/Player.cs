/*
 * Grid-based player movement. Each Active frame the player reads its cell from its position and,
 * if allowed and idle, turns one axis press into a one-tile Move coroutine. Move checks the bounds
 * and that the target pillar is up, then moves PlayerOccupied from the current pillar to the
 * target. It then calls GameManager.Flip and slides to the tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Player : MonoBehaviour
{
    public bool IsMoving;

    private bool _XaxisInUse;
    private bool _YaxisInUse;
    public bool HasKey;
    

    private int _currentX;
    private int _currentZ;


    [Header("Prefabs")]
    public GameObject ReplacerSpherePrefab;

    [Header("General")]
    public float MoveSpeed = 5f;
    public bool CanMove = true;

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.CurrentState == GameState.Active)
        {
            // Cell indices truncate the position, matching Pillar.XLocation and ZLocation.
            _currentX = (int)transform.position.x;
            _currentZ = (int)transform.position.z;

            if (CanMove)
            {
                MoveLoop();
            }
        }


    }

    private void MoveLoop()
    {
        if (IsMoving) return;

        // Only a full -1 or 1 starts a move, and horizontal is checked first, so pressing both
        // axes moves along x only.
        if (Input.GetAxisRaw("Horizontal") == -1)
        {
            StartCoroutine(Move(_currentX - 1, _currentZ));
        }
        else if(Input.GetAxisRaw("Horizontal") == 1)
        {
            StartCoroutine(Move(_currentX + 1, _currentZ));
        }
        else if (Input.GetAxisRaw("Vertical") == -1)
        {
            StartCoroutine(Move(_currentX, _currentZ - 1));
        }
        else if (Input.GetAxisRaw("Vertical") == 1)
        {
            StartCoroutine(Move(_currentX, _currentZ + 1));
        }
        
    }

    private IEnumerator Move(int x, int z)
    {
        //Make sure the pillar that we are going to exists
        if (x >= GameManager.Instance.CurrentStage.XTiles || x < 0) yield break;
        if (z >= GameManager.Instance.CurrentStage.ZTiles || z < 0) yield break;

        //Make sure that the pillar we are going to is not down
        if (!GameManager.Instance.pillars[x, z].IsUp) yield break;
        // IsMoving is set before the first yield so MoveLoop cannot start a second move on the
        // next frame. Rejected moves return before this point, so a held key retries every frame.
        IsMoving = true;

        // Occupancy moves to the target before the slide begins, so pillar logic already sees the
        // player on the new tile.
        GameManager.Instance.pillars[(int)this.transform.position.x, (int)this.transform.position.z].PlayerOccupied = false;
        GameManager.Instance.pillars[x, z].PlayerOccupied = true;

        GameManager.Instance.Flip(x, z);

        var dest = new Vector3(x, transform.position.y, z);
        // Steps once per physics step at MoveSpeed units per second, and MoveTowards lands exactly
        // on dest, which ends the loop; e.g. one tile at MoveSpeed 5 takes 0.2 s.
        while(transform.position != dest)
        {
            transform.position = Vector3.MoveTowards(transform.position, dest, MoveSpeed * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }

        IsMoving = false;

        yield return null;
    }
}
