/*
 * Pool of inactive MapButton instances cloned from one Resources prefab path. Get hands out the
 * oldest one and creates a new one when empty, and Set deactivates buttons and returns them to the
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapObjectPull
{
	/// <summary>
	/// If this is still null when instances are created, they end up at the scene root.
	/// </summary>
	public static Transform Parent;

	public MapObjectPull(string path, int startCount)
	{
		this._path = path;
		this._pull = new List<MapButton>();
		for (int i = 0; i < startCount; i++)
		{
			this.Add();
		}
	}
	
	public MapButton Get()
	{
		if (this._pull.Count == 0)
		{
			// A new instance arrives inactive through Set and is reactivated below.
			this.Add();
		}
		MapButton mapButton = this._pull[0];
		mapButton.gameObject.SetActive(true);
		this._pull.RemoveAt(0);
		return mapButton;
	}
	
	public void Set(MapButton obj)
	{
		obj.gameObject.SetActive(false);
		this._pull.Add(obj);
	}
	
	public void Set(List<MapButton> objs)
	{
		foreach (MapButton mapButton in objs)
		{
			mapButton.gameObject.SetActive(false);
		}
		this._pull.AddRange(objs);
	}
	
	private void Add()
	{
		GameObject obj = Object.Instantiate(Resources.Load(this._path)) as GameObject;
		obj.transform.parent = MapObjectPull.Parent;
		this.Set(obj.GetComponent<MapButton>());
	}
	
	private readonly string _path;
	
	private readonly List<MapButton> _pull;
}
