/*
 * Inspector data for enemy spawn entries, held as an array on DataEnemy.
 */
using UnityEngine;
using System;
using LORVINEX;

[System.Serializable]
public class InfoEnemy
{
    public enum Type
    {
        Land,
        Air
    }

    /// <summary>
    /// An entry counts as true only when its obj is set, so entries can be tested directly in
    /// conditions.
    /// </summary>
    public static implicit operator bool(InfoEnemy x)
    {
        if (x.obj == null) return false;
        return true;
    }

    public GameObject obj;
    public Type type;

    [Tooltip("spawn enemy only after player has reached this distance")]
    public int minDistance;
    public string themes;

    public bool use = true;

    public bool canJumpOver = true;
    public PrizeData prize = new PrizeData();
    public int playerLevel = 1;
}

public class DataEnemy : MonoBehaviour
{
    public InfoEnemy[] infos;
}
