/*
 * Inspector-editable spawn settings for one pillar type, pairing the type with its prefab and the
 * weight values that a Stage lists in PillarPrefabs.
 */
using System;
using UnityEngine;

[Serializable]
public struct PillarInfo
{
    
    [Header("Details")]
    public PillarTypes Type;
    public Pillar Prefab;

    [Header("Values")]
    public int RandoWeight;
    public int MaxWeight;
    public int LevelIncrease;
    public int GlobalMaxWeight;
}
