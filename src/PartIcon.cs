/*
 * Base for list rows that show a remote user picture and hide it when no suitable picture is
 * available.
 */
using UnityEngine;

public class PartIcon : AdvancedBehaviour
{
	[SerializeField]
	private UITexture _icon;
	private bool _IsDestroyed;

	private void OnDestroy()
	{
		_IsDestroyed = true;
	}

	protected void SetIcon(Texture2D texture)
	{
		if (_icon == null)
		{
			return;
		}
		// A null texture, one under 50 pixels wide, or a call after destroy hides the icon.
		if(_IsDestroyed || texture == null || texture.width < 50)
		{
			_icon.gameObject.SetActive(false);
			return;
		}

		_icon.gameObject.SetActive(true);
		_icon.mainTexture = texture;
	}
}
