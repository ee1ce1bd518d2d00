/*
 * Turns off tk2d's forced editor resolution on the map camera at start.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<tk2dCamera>().forceResolutionInEditor = false;
	}
	
	private void Update()
	{
	}
}
