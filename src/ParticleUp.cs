/*
 * On Awake, raises the particle renderer's sorting order by one.
 */
using UnityEngine;

public class ParticleUp : MonoBehaviour
{
	private void Awake()
	{
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder++;
	}
}
