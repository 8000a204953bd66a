/*
 * Builds the stage's pillar grid from weighted prefab picks and publishes the start pillar, goal
 * and key through GameManager.Instance. MODE_PERSIST_SpawnPillars fills every cell, puts a
 * Starting pillar under the player, a Goal on another random cell and a key above a raised
 * ordinary pillar. MODE_PERSIST_SpawnSingles rebuilds only the player's row and column inside an
 * existing grid. Both block player movement while they build, and UpdateSpawnLogic rewrites the
 * weights between stages.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PillarSpawner : MonoBehaviour
{
    #region MODE_PERSIST
    public static Pillar[,] MODE_PERSIST_SpawnPillars(Stage stage)
    {
        Player player = GameManager.Instance.ActivePlayer;
        List<PillarInfo> pillarPrefabs = stage.PillarPrefabs;
        Pillar[,] pillars = new Pillar[stage.XTiles, stage.ZTiles];

        Debug.Log("Spawning Pillars");

        // Both early returns come before CanMove is cleared, so the player keeps moving, and the
        // caller receives null instead of a grid.
        if (pillarPrefabs.Count == 0)
        {
            return null;
        }

        if (!player)
        {
            return null;
        }

        int totalWeight = 0;

        player.CanMove = false;

        #region Random Selection
        for (int i = 0; i < pillarPrefabs.Count; i++)
        {
            PillarInfo pi = pillarPrefabs[i];

            if (pi.MaxWeight > 0)
            {
                totalWeight += pi.RandoWeight;
            }
        }
        #endregion
        #region Spinning Instances
        for (int X = 0; X < stage.XTiles; X++)
        {
            for (int Z = 0; Z < stage.ZTiles; Z++)
            {
                PillarInfo selected = pillarPrefabs[0];

                #region Weighted Selection
                // rando runs from totalWeight down to 1, and weights are subtracted in list order
                // until it reaches zero or less. With weights 3 and 1 (total 4), draws give rando
                // 4, 3, 2 or 1: 4 picks the second prefab and the rest pick the first, so the odds
                // are 3 in 4 and 1 in 4. A total of 0 gives rando 0, which takes the first prefab
                // if its weight is not negative.
                int rando = totalWeight - Random.Range(0, totalWeight);

                foreach (var p in pillarPrefabs)
                {
                    rando -= p.RandoWeight;

                    if (rando <= 0)
                    {
                        selected = p;
                        break;
                    }
                }
                #endregion

                #region Spawn Pillar
                Pillar newPillar = Instantiate(selected.Prefab, new Vector3(X, -5, Z), Quaternion.identity);
                newPillar.InitPillar();

                // A coin flip sets whether the pillar starts up; StartingUp keeps the same value
                // so ResetLevel can restore it.
                bool start = Random.Range(0, 2) == 1;
                newPillar.IsUp = start;
                newPillar.StartingUp = start;
                pillars[X, Z] = newPillar;
                #endregion
            }
        }
        #endregion

        #region Starting Position
        // Casting truncates, so the player must stand on whole, non-negative coordinates inside
        // the grid. Single throws unless exactly one prefab has Type Starting.
        int startX = (int)player.transform.position.x;
        int startZ = (int)player.transform.position.z;

        pillars[startX, startZ].DestroyPillar();
        pillars[startX, startZ] = null;

        #region Spawn Pillar
        Pillar newStartPillar = Instantiate(pillarPrefabs.Single(s => s.Type == PillarTypes.Starting).Prefab, new Vector3(startX, 2, startZ), Quaternion.identity);
        pillars[startX, startZ] = newStartPillar;
        GameManager.Instance.CurrentStart = (StartingPillar)newStartPillar;
        #endregion
        #endregion

        #region Ending Position
        bool finishSet = false;
        Debug.Log("Running Goal Check");
        // Retries random cells until one is not the start pillar, replacing whatever stands there.
        // This needs at least two cells to finish.
        while (!finishSet)
        {
            #region Spawn Pillar
            int randi = Random.Range(0, stage.XTiles);
            int randz = Random.Range(0, stage.ZTiles);

            if (!pillars[randi, randz].GetComponent<StartingPillar>())
            {
                pillars[randi, randz].DestroyPillar();
                pillars[randi, randz] = null;

                Pillar newFinishPillar = Instantiate(pillarPrefabs.Single(s => s.Type == PillarTypes.Goal).Prefab, new Vector3(randi, -5, randz), Quaternion.identity);
                pillars[randi, randz] = newFinishPillar;
                Debug.Log("Setting goal to -> " + newFinishPillar);
                GameManager.Instance.CurrentGoal = (GoalPillar)newFinishPillar;
                finishSet = true;
            }
            #endregion
        }
        #endregion

        #region Initialize Start and End
        Pillar startPillar = pillars[(int)player.transform.position.x, (int)player.transform.position.z];
        startPillar.PlayerOccupied = true;
        startPillar.IsUp = true;
        #endregion

        #region Key Spawning
        // Runs only while no key exists, which is why DestroyBlocks clears ActiveKey. A candidate
        // must be up and be neither Goal nor Starting, so at least one such pillar must have come
        // up in the coin flips for the loop to end.
        while (!GameManager.Instance.ActiveKey)
        {
            Pillar p = pillars[Random.Range(0, stage.XTiles), Random.Range(0, stage.ZTiles)];

            if (p.IsUp && p.PillarType != PillarTypes.Goal && p.PillarType != PillarTypes.Starting)
            {
                Vector3 pos = p.transform.position;
                pos.y = 3.8f;

                GameManager.Instance.ActiveKey = Instantiate(stage.KeyPrefab, pos, Quaternion.identity);

                GameManager.Instance.ActiveKey.InitKey();
            }
        }
        #endregion

        player.CanMove = true;

        return pillars;
    }

    /// <summary>
    /// Rebuilds the cells that share the player's x or z inside an existing grid. The old start
    /// cell becomes a Static pillar, the player's cell becomes the new Starting pillar, the rest of
    /// that cross gets fresh weighted pillars, and a new goal goes on any cell that is not
    /// Starting.
    /// </summary>
    public static Pillar[,] MODE_PERSIST_SpawnSingles(Stage stage, Pillar[,] pillars)
    {
        Player player = GameManager.Instance.ActivePlayer;
        List<PillarInfo> pillarPrefabs = stage.PillarPrefabs;

        Debug.Log("Spawning Pillars");

        if (pillarPrefabs.Count == 0)
        {
            return null;
        }

        if (!player)
        {
            return null;
        }

        int totalWeight = 0;

        player.CanMove = false;

        #region Random Selection
        for (int i = 0; i < pillarPrefabs.Count; i++)
        {
            PillarInfo pi = pillarPrefabs[i];

            if (pi.MaxWeight > 0)
            {
                totalWeight += pi.RandoWeight;
            }
        }
        #endregion

        #region One Use Pillar Replacement Spawn
        
            int startX = GameManager.Instance.CurrentStart.XLocation;
            int startZ = GameManager.Instance.CurrentStart.ZLocation;

            // Single throws unless exactly one prefab has Type Static. The Static pillar uses
            // CurrentStart's cell from before the player's cell replaces it below.
            Pillar staticSpawn = Instantiate(
                pillarPrefabs.Single(s => s.Type == PillarTypes.Static).Prefab,
                new Vector3(startX, 2, startZ),
                Quaternion.identity);

            pillars[startX, startZ].DestroyPillar();
            pillars[startX, startZ] = null;
            pillars[startX, startZ] = staticSpawn;
        
        #endregion

        #region Spinning Instances
        for (int X = 0; X < stage.XTiles; X++)
        {
            for (int Z = 0; Z < stage.ZTiles; Z++)
            {
                // For example, with the player at (2, 3) on a 5 by 5 grid, 9 cells are rebuilt and
                // 16 are kept.
                if ((int)player.transform.position.x != X && (int)player.transform.position.z != Z)
                {
                    continue;
                }

                if ((int)player.transform.position.x == X)
                {
                    if ((int)player.transform.position.z == Z)
                    {
                        pillars[X, Z].DestroyPillar();
                        pillars[X, Z] = null;
                        // CurrentGoal stays null until the goal loop below sets a new one.
                        GameManager.Instance.CurrentGoal = null;
                        Pillar newStartPillar = Instantiate(pillarPrefabs.Single(s => s.Type == PillarTypes.Starting).Prefab, new Vector3(X, 2, Z), Quaternion.identity);
                        pillars[X, Z] = newStartPillar;
                        GameManager.Instance.CurrentStart = (StartingPillar)newStartPillar;
                        continue;
                    }
                }

                #region Pillar Selection
                PillarInfo selected = pillarPrefabs[0];

                int rando = totalWeight - Random.Range(0, totalWeight);

                foreach (var p in pillarPrefabs)
                {
                    rando -= p.RandoWeight;

                    if (rando <= 0)
                    {
                        selected = p;
                        break;
                    }
                }
                #endregion

                #region Spawn Pillar
                Pillar newPillar = Instantiate(selected.Prefab, new Vector3(X, -5, Z), Quaternion.identity);
                newPillar.InitPillar();

                bool start = Random.Range(0, 2) == 1;
                newPillar.IsUp = start;
                newPillar.StartingUp = start;
                // The old pillar is destroyed through GameManager.Instance.pillars, so the array
                // passed in is expected to be that same grid.
                GameManager.Instance.pillars[X, Z].DestroyPillar();
                pillars[X, Z] = newPillar;
                #endregion
            }
        }
        #endregion

        #region Ending Position
        bool finishSet = false;
        Debug.Log("Running Goal Check");
        while (!finishSet)
        {
            #region Spawn Pillar
            int randi = Random.Range(0, stage.XTiles);
            int randz = Random.Range(0, stage.ZTiles);

            if (!pillars[randi, randz].GetComponent<StartingPillar>())
            {
                pillars[randi, randz].DestroyPillar();
                pillars[randi, randz] = null;

                Pillar newFinishPillar = Instantiate(pillarPrefabs.Single(s => s.Type == PillarTypes.Goal).Prefab, new Vector3(randi, -5, randz), Quaternion.identity);
                pillars[randi, randz] = newFinishPillar;
                Debug.Log("Setting goal to -> " + newFinishPillar);
                GameManager.Instance.CurrentGoal = (GoalPillar)newFinishPillar;
                finishSet = true;
            }
            #endregion
        }
        #endregion

        #region Initialize Start and End
        Pillar startPillar = pillars[(int)player.transform.position.x, (int)player.transform.position.z];
        startPillar.PlayerOccupied = true;
        startPillar.IsUp = true;
        #endregion

        #region Key Spawning
        // A key still held in ActiveKey is kept, and no new one is spawned.
        while (!GameManager.Instance.ActiveKey)
        {
            Pillar p = pillars[Random.Range(0, stage.XTiles), Random.Range(0, stage.ZTiles)];

            if (p.IsUp && p.PillarType != PillarTypes.Goal && p.PillarType != PillarTypes.Starting)
            {
                Vector3 pos = p.transform.position;
                pos.y = 3.8f;

                GameManager.Instance.ActiveKey = Instantiate(stage.KeyPrefab, pos, Quaternion.identity);

                GameManager.Instance.ActiveKey.InitKey();
            }
        }
        #endregion

        player.CanMove = true;

        return pillars;
    }
    #endregion

    #region Shared funcs
    /// <summary>
    /// Entries with a nonzero LevelIncrease that are still below MaxWeight get StageNum /
    /// LevelIncrease by integer division; for example, stage 7 with LevelIncrease 3 gives 2. The
    /// Static weight becomes 20 / StageNum + 2: 22 at stage 1, 3 at stage 11 and 2 from stage 21
    /// on. StageNum must not be zero. Each changed entry is written back into the list by index.
    /// </summary>
    public static void UpdateSpawnLogic(Stage CurrentStage, int StageNum)
    {
        for (int i = 0; i < CurrentStage.PillarPrefabs.Count; i++)
        {
            var info = CurrentStage.PillarPrefabs[i];

            if (info.LevelIncrease != 0 && info.RandoWeight < info.MaxWeight)
            {
                info.RandoWeight = (StageNum / (info.LevelIncrease));
                Debug.Log(info.RandoWeight);
                CurrentStage.PillarPrefabs[i] = info;
            }

            if(info.Type == PillarTypes.Static)
            {
                info.RandoWeight = (20 / StageNum) + 2;
                CurrentStage.PillarPrefabs[i] = info;
            }
        }
    }
    #endregion
}
