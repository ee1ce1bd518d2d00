/*
 * Fills a UI Text with the translation of Key, formatted with optional parameters, on Awake and
 * again whenever the key or the parameters change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Text))]
public class UILangTextLoader : MonoBehaviour
{
	public string Key;

	private Text _text;
	public Text Text 
	{
		get {return _text;}
	}

	void Awake ()
	{
		_text = GetComponent< Text > ();
		Translate ();
	}

	private void Translate ()
	{
		// Fetches the Text here too, so SetParams or UpdateKey still work if they are called
		// before Awake.
		if (_text == null)
		{
			_text = GetComponent< Text > ();
		}

		if (parameters == null) 
		{
			_text.text = Translator.Translate(Key);
		} 
		else 
		{
			_text.text = string.Format ( Translator.Translate(Key), parameters);
		}
	}

	private object[] parameters;

	public void SetParams( params object[] parameters)
	{
		this.parameters = parameters;

		Translate ();
	}

	public void UpdateKey(string newKey)
	{
		Key = newKey;
		Translate ();
	}
}
