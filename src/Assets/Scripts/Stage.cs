/*
 * Stage asset, created from the Create menu, holding pillar spawn settings, the key prefab and the
 * grid size; XTiles and ZTiles bound the Player's moves and the pillars' neighbour checks.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Stage", menuName = "Stage")]
public class Stage : ScriptableObject
{
    [Header("Spawn Data")]
    public List<PillarInfo> PillarPrefabs;
    public Key KeyPrefab;

    public int XTiles = 10;
    public int ZTiles = 10;

}
