/*
 * Keeps one persistent object per name, destroying later duplicates and carrying the survivor
 * across scene loads.
 */
using UnityEngine;

public class SingletonGameObject : MonoBehaviour
{
	protected virtual void Awake()
	{
		var name = gameObject.name;
		// The temporary rename makes GameObject.Find match only another object with the original
		// name.
		gameObject.name += "_temp";

		if(GameObject.Find(name) != null)
		{
			Destroy(gameObject);
			return;
		}

		gameObject.name = name;
		DontDestroyOnLoad(gameObject);
	}	
}
