/*
 * On start, turns off the tk2d camera's forced editor resolution.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

    void Start()
    {
        GetComponent<tk2dCamera>().forceResolutionInEditor = false;
    }
        
	
}
