/*
 * Loads the gameplay settings JSON from Resources once and parses it with JSONToGameplaySettings.
 * The result, or its Scores, Bee and BonusResources sections, is served through a lazily created
 * singleton.
 */
using UnityEngine;

public class GameplaySettingsProvider
{
	private const string GameplaySettingsMetaPath = "Metadata/GameplaySettings";

	private static GameplaySettingsProvider _instnace;

	private readonly GameplaySettingsMetadata _gameplaySettingsMetadata;

	/// <summary>
	/// Created on first access. If the asset is missing, the constructor throws ArgumentException,
	/// _instnace stays null, and the next access tries the load again.
	/// </summary>
	public static GameplaySettingsProvider Instnace => _instnace ?? (_instnace = new GameplaySettingsProvider());
	
	private GameplaySettingsProvider()
	{
		var textAsset = Resources.Load(GameplaySettingsMetaPath, typeof(TextAsset)) as TextAsset;
		if (textAsset == null)
		{
			throw new System.ArgumentException("Gameplay settings json not founded at path: " + GameplaySettingsMetaPath);
		}
		_gameplaySettingsMetadata = JSONToGameplaySettings.ParseGameplaySettings(textAsset.text);
	}

	public GameplaySettingsMetadata Metadata => _gameplaySettingsMetadata;

	public ScoresMetadata ScoresValues => _gameplaySettingsMetadata.Scores;

	public BeesMetadata BeeValues => _gameplaySettingsMetadata.Bee;

	public BonusResourcesMetadata BonusResourcesValues => _gameplaySettingsMetadata.BonusResources;
}
