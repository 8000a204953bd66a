/*
 * Base for puzzle events: named, described objects whose StartEvent each subclass supplies and
 * which DestroyEvent removes.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class PuzzleEvent : MonoBehaviour
{
    public string PEName;
    public string PEDescription;


    public abstract void StartEvent();
    public void DestroyEvent()
    {
        Destroy(gameObject);
    }

}
