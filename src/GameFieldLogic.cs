/*
 * Takes one life from PlayerLifes each time this component awakes.
 */
using Facebook.Unity;
using UnityEngine;

public class GameFieldLogic : MonoBehaviour
{ 
    private void Awake()
	{
		PlayerLifes.Lifes--;
	}
}
