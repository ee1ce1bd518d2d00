/*
 * Keeps reusable instances of Resources prefabs, grouped by resource path, under one persistent
 * pool object. AddObjectToPool loads and instantiates copies that start out free. GetObject hands
 * out a free copy, creating another if allowed, activates it and runs its start callback.
 * FreeObject and ReturnAllObjectsToPool reparent copies to the pool, deactivate them and run the
 * end callback. Callbacks are stored per instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectsPool : AdvancedGameBehaviour
{
    /// <summary>
    /// IsFree is the only record of whether an instance is handed out. Reset marks it free, hides
    /// it and then calls OnEnd.
    /// </summary>
    private class PulledObject
    {
        public readonly GameObject Object;
        public bool IsFree = true;
        internal Action<GameObject> OnEnd;
        internal Action<GameObject> OnStart;

        public PulledObject(GameObject o, Action<GameObject> onStart, Action<GameObject> onEnd)
        {
            Object = o;
            OnEnd = onEnd;
            OnStart = onStart;
        }

        public void Start()
        {
            if (OnStart != null)
                OnStart(Object);
        }

        public void Reset()
        {
            IsFree = true;
            Object.SetActive(false);
            if (OnEnd != null)
                OnEnd(Object);
        }
    }

    private static ObjectsPool _instance;

    private readonly Dictionary<string, List<PulledObject>> _pool =
        new Dictionary<string, List<PulledObject>>();

    public static ObjectsPool Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("ObjectsPool");
                _instance = go.AddComponent<ObjectsPool>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Only forgets the entries; the instantiated objects stay as children of the pool.
    /// </summary>
    public void FreePool()
    {
        _pool.Clear();
    }

    public void ReturnAllObjectsToPool()
    {
        foreach (var key in _pool.Keys)
            foreach (var pulledObject in _pool[key])
                if (!pulledObject.IsFree)
                {
                    pulledObject.Object.transform.parent = transform;
                    pulledObject.Reset();
                }
    }

    public void DestroyPool()
    {
        Destroy(gameObject);
        // Clearing the static field makes the next Instance access build a new pool.
        _instance = null;
    }

    public void AddObjectToPool(string resourcePath, int count = 1, Action<GameObject> onStart = null,
        Action<GameObject> onFree = null, bool hideAfterInit = true)
    {
        List<PulledObject> pulledObjects;
        if (_pool.ContainsKey(resourcePath))
        {
            pulledObjects = _pool[resourcePath];
        }
        else
        {
            pulledObjects = new List<PulledObject>();
            _pool.Add(resourcePath, pulledObjects);
        }

        // Resources.Load runs once per call, however many copies are made.
        var res = Resources.Load(resourcePath);
        for (var i = 0; i < count; i++)
        {
            var obj = Instantiate(res) as GameObject;
            obj.transform.parent = transform;
            // PulledObjectInitializer parks the copy far away until its level-loaded hook hides
            // it. Without it, the copy keeps the state it was instantiated in.
            if (hideAfterInit)
            {
                obj.AddComponent<PulledObjectInitializer>();
            }
            pulledObjects.Add(new PulledObject(obj, onStart, onFree));
        }
    }

    private PulledObject FindFreeObject(string resourcePath)
    {
        return _pool[resourcePath].Find(o => o.IsFree);
    }

    public GameObject GetObject(string resourcePath, bool instantiateIfNotEnought = true)
    {
        PulledObject obj = null;
        if (_pool.ContainsKey(resourcePath))
        {
            obj = FindFreeObject(resourcePath);
        }
        // The extra copy reuses the callbacks of the first entry for this path and is added
        // without PulledObjectInitializer.
        if (obj == null && instantiateIfNotEnought)
        {
            Action<GameObject> onStart = null;
            Action<GameObject> onEnd = null;
            if (_pool.ContainsKey(resourcePath) && _pool[resourcePath].Count > 0)
            {
                onStart = _pool[resourcePath][0].OnStart;
                onEnd = _pool[resourcePath][0].OnEnd;
            }
            AddObjectToPool(resourcePath, 1, onStart, onEnd, false);
            // No copy was free before this, so the one just added is found.
            obj = FindFreeObject(resourcePath);
        }
        if (obj == null)
        {
            return null;
        }
        obj.IsFree = false;
        obj.Object.SetActive(true);
        obj.Start();

        return obj.Object;
    }

    /// <summary>
    /// With a path, the object is looked up only in that list, and the path must already be a key
    /// in the pool. Without a path, every list is searched. Objects that are not found are ignored.
    /// </summary>
    public void FreeObject(GameObject obj, string resourcePath = null)
    {
        PulledObject objInfo = null;
        if (resourcePath != null)
        {
            objInfo = _pool[resourcePath].Find(o => o.Object == obj);
        }
        else
        {
            foreach (var pulledObjects in _pool.Values)
            {
                objInfo = pulledObjects.Find(o => o.Object == obj);
                if (objInfo != null)
                    break;
            }
        }

        if (objInfo == null)
            return;

        // Reparenting back under the pool undoes any parent set while the object was in use.
        objInfo.Object.transform.parent = transform;
        objInfo.Reset();
    }
}
