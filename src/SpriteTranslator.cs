/*
 * On Awake, uses the Ru sprite name for Russian, Ukrainian or Belarusian and the En name for any
 * other language; the choice is made once.
 */
using UnityEngine;

public class SpriteTranslator : MonoBehaviour
{
	public string Ru;
	public string En;

	private void Awake()
	{
		UISprite component = GetComponent<UISprite>();
		switch (Translator.Language)
		{
		case SystemLanguage.Russian:
		case SystemLanguage.Ukrainian:
		case SystemLanguage.Belarusian:
			component.spriteName = Ru;
			break;
		default:
			component.spriteName = En;
			break;
		}
	}
}
