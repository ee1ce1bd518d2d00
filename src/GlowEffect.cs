/*
 * Plays the glow appear clip, the blink clip, or appear followed by a queued blink, depending on
 * GlowMode. Any other mode plays nothing.
 */
using UnityEngine;

public class GlowEffect : AdvancedGameBehaviour
{
	
	void OnEnable()
	{

	}
	public void PlayGlow(GlowMode mode)
	{
		switch (mode)
		{
			case GlowMode.Show:
				animation.Play("GlowAppearAnimation");
				break;
			case GlowMode.ShowAndBlink:
				animation.Play("GlowAppearAnimation");
				animation.PlayQueued("GlowBlinkingAnimation");
				break;
			case GlowMode.Blink:
				animation.Play("GlowBlinkingAnimation");
				break;
		}
	}

	void Update()
	{
	
	}
}
