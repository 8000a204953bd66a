/*
 * While the game is Active, places a random entry of Items on a random grid cell at height 3.8.
 * Every TimerCap seconds it rolls against SpawnChance. A miss raises the chance for the next roll,
 * and a hit resets it to 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectableSpawner : MonoBehaviour
{
    public List<Collectable> Items;
    public float TimerValue = 3f;
    public float TimerCap = 3f;
    public float SpawnChance = 1;

    void Update()
    {
        if(GameManager.Instance.CurrentState == GameState.Active)
        {
            SpawnCollectables();
        }
    }

    public void SpawnCollectables()
    {
        // Unscaled time keeps the spawn rhythm unchanged when the time scale is slowed or sped up.
        TimerValue -= Time.unscaledDeltaTime;

        if (TimerValue <= 0)
        {
            int rando = Random.Range(0, 100);

            // Random.Range(0, 100) yields 0 to 99, so the first chance is 1 in 100. Misses raise
            // it to 21, 41, 61, 81 and then 101, so the sixth roll after a reset always spawns.
            if(rando < SpawnChance)
            {
                SpawnChance = 1;
                Collectable ins = null;

                while(ins == null)
                {
                    RaycastHit rc;
                    float X_Offset = Random.Range(0, GameManager.Instance.CurrentStage.XTiles);
                    float Z_Offset = Random.Range(0, GameManager.Instance.CurrentStage.ZTiles);
                    Ray r = new Ray(new Vector3(X_Offset, 3.8f, Z_Offset), Vector3.down);
                    if (!Physics.Raycast(r, out rc, 0))
                    {
                        ins = Instantiate(Items[Random.Range(0, Items.Count)], new Vector3(X_Offset, 3.8f, Z_Offset), Quaternion.identity);
                    }
                }
            }
            else
            {
                SpawnChance += 20;
            }

            TimerValue = TimerCap;
        }
    }
}
