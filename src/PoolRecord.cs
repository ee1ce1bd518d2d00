/*
 * Serializable pairing of a resource path with a start amount for the pool, which defaults to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class PoolRecord
{
    [SerializeField]
    public string ResourcePath;

    [SerializeField]
    public int StartAmount = 1;
}
