/*
 * Converts gameplay settings JSON into a GameplaySettingsMetadata. Each top-level section (Scores,
 * Bee, BonusResources, Gameplay) goes to its own parser. Each parser walks the section's keys and
 * assigns the matching field. Unknown keys at either level are logged as warnings and skipped, so
 * any field absent from the JSON keeps the default value of a freshly constructed metadata object.
 * Values are read by converting them to text and parsing, so one malformed number throws and
 * aborts the whole parse.
 */
using System.Collections;
using UnityEngine;

public static class JSONToGameplaySettings
{
    // Parser logic.
    public static GameplaySettingsMetadata ParseGameplaySettings(string json)
    {
        GameplaySettingsMetadata data = new GameplaySettingsMetadata();

        // The cast requires the document root to be a JSON object. An array or scalar root throws
        // InvalidCastException.
        Hashtable root = (Hashtable) JSON.JsonDecode(json);

        foreach(object key in root.Keys)
        {
            object obj = root[key];

            // Section names are matched case-sensitively. Their order in the JSON does not matter,
            // because each one fills a different field.
            switch(key.ToString())
            {
                case "Scores":
                    // Each section must itself be a JSON object. Otherwise "as" yields null and
                    // the section parser fails when it reads Keys.
                    data.Scores = ParseScores(obj as Hashtable);
                break;

                case "Bee":
                    data.Bee = ParseBees(obj as Hashtable);
                break;
                
                case "BonusResources":
                    data.BonusResources = ParseBonusResources(obj as Hashtable);
                break;
                
                case "Gameplay":
                    data.Gameplay = ParseGameplay(obj as Hashtable);
                break;
                // An unknown section is only logged. The remaining sections are still parsed.
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                break;
            }
        }

        return data;
    }

    /// <summary>
    /// Fills ScoresMetadata from the Scores section. The five factor fields are parsed as floats
    /// and every other score as an int. Keys not listed are warned about and ignored.
    /// </summary>
    private static ScoresMetadata ParseScores(Hashtable scoresRoot)
    {
        ScoresMetadata resultContainer = new ScoresMetadata();

        foreach(object key in scoresRoot.Keys)
        {
            switch(key.ToString())
            {
                case "Match3PerCandyFactor":
                    // Converting to text and reparsing means both a JSON number and a numeric
                    // string such as "1.5" are accepted.
                    resultContainer.Match3PerCandyFactor = float.Parse(scoresRoot[key].ToString());
                break;

                case "Match4PerCandyFactor":
                    resultContainer.Match4PerCandyFactor = float.Parse(scoresRoot[key].ToString());  
                break; 
                
                case "Match5PlusPerCandyFactor":
                    resultContainer.Match5PlusPerCandyFactor = float.Parse(scoresRoot[key].ToString());
                break; 
                
                case "AuthoMatchesBounsFactorPerMatch":
                    resultContainer.AuthoMatchesBounsFactorPerMatch = float.Parse(scoresRoot[key].ToString());
                break; 
                
                case "TargetItemsScoreFactor":
                    resultContainer.TargetItemsScoreFactor = float.Parse(scoresRoot[key].ToString());
                break; 
                
                case "BaseRemoveRegularCandyScore":
                    // int.Parse rejects text with a fraction such as "2.5", so the integer score
                    // fields must hold whole numbers, while the factor fields above accept
                    // fractions.
                    resultContainer.BaseRemoveRegularCandyScore = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "EndGameBonusTwist":
                    resultContainer.EndGameBonusTwist = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "FruitCollected":
                    resultContainer.FruitCollected = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "JellyRemoved":
                    resultContainer.JellyRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "LockStageRemoved":
                    resultContainer.LockStageRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "WallStageRemoved":
                    resultContainer.WallStageRemoved = int.Parse(scoresRoot[key].ToString());
                break;
                
                case "CannonLockStageRemoved":
                    resultContainer.CannonLockStageRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "IceRemoved":
                    resultContainer.IceRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "PopcornRemoved":
                    resultContainer.PopcornRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "FillerSpawned":
                    resultContainer.FillerSpawned = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "TwistRemoved":
                    resultContainer.TwistRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "CrossRemoved":
                    resultContainer.CrossRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "JockerRemoved":
                    resultContainer.JockerRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "BeeRemoved":
                    resultContainer.BeeRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "ClamberRemoved":
                    resultContainer.ClamberRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "BombRemoved":
                    resultContainer.BombRemoved = int.Parse(scoresRoot[key].ToString());
                break; 
                
                case "BowRemoved":
                    resultContainer.BowRemoved = int.Parse(scoresRoot[key].ToString());
                break;

                case "FillerWellRemoved":
                    resultContainer.FillerWellRemoved = int.Parse(scoresRoot[key].ToString());
                break; 

                // An unrecognised score key does not stop parsing. The key is logged and the loop
                // continues with the next one.
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }

        return resultContainer;
    }

    /// <summary>
    /// Reads the three bee counts. Each must parse as an int; anything else throws FormatException.
    /// </summary>
    private static BeesMetadata ParseBees(Hashtable beesRoot)
    {
        BeesMetadata resultContainer = new BeesMetadata();

        foreach(object key in beesRoot.Keys)
        {
            switch(key.ToString())
            {
                case "HiveBoosterBeesCount":
                    resultContainer.HiveBoosterBeesCount = int.Parse(beesRoot[key].ToString());
                break;

                case "BeeJockerCombinationBeesCount":
                    resultContainer.BeeJockerCombinationBeesCount = int.Parse(beesRoot[key].ToString());
                break; 
                
                case "BeeBeeCombinationBeesCount":
                    resultContainer.BeeBeeCombinationBeesCount = int.Parse(beesRoot[key].ToString());
                break;

                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }

        return resultContainer;
    }

    /// <summary>
    /// Reads the continue-game bonus amounts of time and moves, plus the ADS-prefixed pair. All
    /// four are ints parsed from text.
    /// </summary>
    private static BonusResourcesMetadata ParseBonusResources(Hashtable bonusResourcesRoot)
    {
        BonusResourcesMetadata resultContainer = new BonusResourcesMetadata();

        foreach(object key in bonusResourcesRoot.Keys)
        {
            switch(key.ToString())
            {
                case "ContinueGameBonusTime":
                    resultContainer.ContinueGameBonusTime = int.Parse(bonusResourcesRoot[key].ToString());
                break;

                case "ContinueGameBonusMoves":
                    resultContainer.ContinueGameBonusMoves = int.Parse(bonusResourcesRoot[key].ToString());
                break;

                case "ADSContinueGameBonusTime":
                    resultContainer.ADSContinueGameBonusTime = int.Parse(bonusResourcesRoot[key].ToString());
                break;

                case "ADSContinueGameBonusMoves":
                    resultContainer.ADSContinueGameBonusMoves = int.Parse(bonusResourcesRoot[key].ToString());
                break;

                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }

        return resultContainer;
    }

    /// <summary>
    /// Reads the Gameplay section. ShopBonusLifesAvalilable is the only supported key.
    /// </summary>
    private static GameplayMetadata ParseGameplay(Hashtable gameplayRoot)
    {
        GameplayMetadata resultContainer = new GameplayMetadata();

        foreach(object key in gameplayRoot.Keys)
        {
            switch(key.ToString())
            {
                case "ShopBonusLifesAvalilable":
                    // This is a direct cast rather than text parsing. The value must be a JSON
                    // boolean: a string "true" or a number 1 throws InvalidCastException.
                    resultContainer.ShopBonusLifesAvalilable = (bool) gameplayRoot[key];
                break;

                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }

        return resultContainer;
    }

}
