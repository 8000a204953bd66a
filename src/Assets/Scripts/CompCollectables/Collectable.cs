/*
 * Base for pickups: each subclass supplies OnPickUp, and DestroyCollectable removes the
 * collectable's whole GameObject.
 */
using UnityEngine;


public abstract class Collectable : MonoBehaviour
{
    public string CollectName;

    public string Description;

    public abstract void OnPickUp();

    public void DestroyCollectable()
    {
        Destroy(this.gameObject);
    }
}
