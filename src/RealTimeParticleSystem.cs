/*
 * Advances the attached ParticleSystem by unscaled frame time each Update, so it keeps moving when
 * Time.timeScale is zero.
 */
using UnityEngine;

public class RealTimeParticleSystem : MonoBehaviour
{
	private ParticleSystem _particle;

	private void Awake ()
	{
		_particle = GetComponent<ParticleSystem>();
	}
	
	private void Update () {
		_particle.Simulate(Time.unscaledDeltaTime, true, false);
	}
}
