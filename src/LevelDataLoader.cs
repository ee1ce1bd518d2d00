/*
 * Loads level JSON into AppModel.LevelModel, reading from either the Resources folder or the
 * levels asset bundle held by LevelsUpdateService. SetupLevelModel and IsHaveLevel make the same
 * choice of source, so an existence check matches what a later load would read. GetAllLevels lists
 * names from that same source.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class LevelDataLoader
{
    private const string AssetBundleLevelPrefix = "level_";

    public static LevelsMetaABTest LevelsMetaABTest;
    
    static LevelDataLoader()
    {
        // Created once when the class is first used. GetMetaPath on this instance decides every
        // Resources path below.
        LevelsMetaABTest = new LevelsMetaABTest();
    }

    public static bool SetupLevelModel(int levelIndex, bool resourcesOnly = false)
    {
        // Falls back to Resources whenever the bundle is not ready, so levels can still be loaded
        // before the bundle exists or without it.
        if (resourcesOnly || !LevelsUpdateService.IsBundleReady)
        {
            return SetupLevelModelFromResources(levelIndex);
        }
        else
        {
            return SetupLevelModelFromAssetBundle(levelIndex);
        }
    }

    private static bool SetupLevelModelFromResources(int levelIndex)
    {
        var textAsset = Resources.Load(LevelsMetaABTest.GetMetaPath(levelIndex), typeof (TextAsset)) as TextAsset;
        if (textAsset == null)
        {
            return false;
        }

        // The model is replaced only on success. A false return leaves the previously loaded
        // LevelModel in place.
        AppModel.LevelModel = new LevelModel(JSONToLevel.GetLevel(textAsset.text));
        return true;
    }

    private static bool SetupLevelModelFromAssetBundle(int levelIndex)
    {
        // Bundle assets are named "level_" plus the index, e.g. index 12 loads "level_12"; the
        // Resources path comes from LevelsMetaABTest instead.
        var textAsset = LevelsUpdateService.LevelsBundle.LoadAsset<TextAsset>(AssetBundleLevelPrefix + levelIndex);
        if (textAsset == null)
        {
            return false;
        }

        AppModel.LevelModel = new LevelModel(JSONToLevel.GetLevel(textAsset.text));
        return true;
    }

    public static List<string> GetAllLevels()
    {
        if (LevelsUpdateService.IsBundleReady)
        {
            // Keeps level assets, skips .meta and backup entries, and cuts each name down to the
            // part after its last '/'. For example, "a/b/level_12.json" yields "level_12.json".
            var allAssetsNames = LevelsUpdateService.LevelsBundle.GetAllAssetNames().ToList();
            var levelsList = new List<string>();

            foreach(var assetName in allAssetsNames)
            {
                if (assetName.Contains("level_") && !assetName.Contains(".meta") && !assetName.Contains("backup") )
                {
                    var splitedPath = assetName.Split('/');
                    levelsList.Add(splitedPath[splitedPath.Length - 1]);
                }
            }

            return levelsList;
        }
        else
        {
            // This relative path is resolved against the process working directory, which in the
            // Unity editor is the project folder. The listed names keep their file extensions.
            var directory = new DirectoryInfo("Assets/Resources/Metadata/Levels/");
            var info = directory.GetFiles();
            var levelsList = new List<string>();
            foreach (var file in info)
            {
                if (file.Name.Contains("level_") && !file.Name.Contains(".meta"))
                {
                    levelsList.Add(file.Name);
                }
            }

            return levelsList;
        }
    }

    /// <summary>
    /// Only checks that the asset loads. The JSON is not parsed.
    /// </summary>
    public static bool IsHaveLevel(int level, bool resourcesOnly = false)
    {
        if (resourcesOnly || !LevelsUpdateService.IsBundleReady)
        {
            if((Resources.Load(LevelsMetaABTest.GetMetaPath(level), typeof(TextAsset)) as TextAsset) == null)
            {
                return false;
            }
        }
        else
        {
            if(LevelsUpdateService.LevelsBundle.LoadAsset<TextAsset>(AssetBundleLevelPrefix + level) == null)
            {
                return false;
            }
        }

        return true;
    }
}
