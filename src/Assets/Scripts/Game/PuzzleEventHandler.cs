/*
 * Keeps at most one current PuzzleEvent. While the game is Active, an unscaled countdown starts a
 * random entry of PEvents when currentEvent is null, then rearms for a whole number of seconds
 * from 60 to 119. SetEvent replaces any current event immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleEventHandler : MonoBehaviour
{
    PuzzleEvent currentEvent;
    public List<PuzzleEvent> PEvents;

    public float EventTimer = 120f;

    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(GameManager.Instance.CurrentState == GameState.Active)
        {
            HandleEvents();
        }
    }

    void HandleEvents()
    {
        EventTimer -= Time.unscaledDeltaTime;

        // The timer keeps running while an event is held, so a new event can start on the first
        // frame currentEvent is null.
        if(currentEvent == null)
        {
            if(EventTimer <= 0)
            {
                currentEvent = Instantiate(PEvents[Random.Range(0, PEvents.Count)]);
                EventTimer = Random.Range(60, 120);
            }
        }
    }

    public void SetEvent(PuzzleEvent pe)
    {
        if(currentEvent != null)
        {
            currentEvent.DestroyEvent();
            currentEvent = null;
        }

        currentEvent = Instantiate(pe);
    }
}
