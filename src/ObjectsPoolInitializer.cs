/*
 * Fills the shared ObjectsPool with each PooledObjects record's resource at its start amount. The
 * static flag makes later instances skip this once any instance has done it.
 */
using System;
using UnityEngine;

public class ObjectsPoolInitializer : MonoBehaviour
{
    public static bool ObjectsPoolInited;

    public PoolRecord[] PooledObjects;

    private void Awake()
    {
        if (ObjectsPoolInited)
        {
            return;
        }

        ObjectsPool pool = ObjectsPool.Instance;

        Array.ForEach(PooledObjects, (record) =>
        {
            pool.AddObjectToPool(record.ResourcePath, record.StartAmount);
        });
        ObjectsPoolInited = true;
    }
}
