/*
 * Tests that read the shipped data files through the game's own loaders and providers and compare
 * the parsed values. Load goes through LevelDataLoader.SetupLevelModel, which stores its result in
 * AppModel.LevelModel, so each load replaces the previous one and the metadata must be read
 * straight after the call. The other tests read the map, prices, gameplay settings, chest drops,
 * collections, languages and tutorials from singletons or static members, after TestWorld.Fresh
 * has set up a new world.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The data files under src/Resources, read back through the game's own parsers.
public class DataFilesTests
{
    /// <summary>
    /// The test fails with the level number in its message when SetupLevelModel returns false;
    /// otherwise it returns the metadata that the call has just stored in the model.
    /// </summary>
    private static LevelMetadata Load(int level)
    {
        Assert.True(LevelDataLoader.SetupLevelModel(level, true), "level " + level);
        return AppModel.LevelModel.Metadata;
    }

    /// <summary>
    /// The columns are: level, mode, side of the square playing area, colour ids, move limit, time
    /// limit and targets as Type:Value. Level 6 has no move limit and a 90 s time limit.
    /// </summary>
    [Theory]
    [InlineData(1, GameMode.Classic, 5, "0,1,2,3", 15, 0, "Score:600")]
    [InlineData(2, GameMode.LightUp, 5, "0,1,2,3", 20, 0, "Jelly:9,JellyStars:4")]
    [InlineData(3, GameMode.DropDown, 7, "0,1,2,3,4", 30, 0, "Blackberry:2,Watermelon:1")]
    [InlineData(4, GameMode.Order, 7, "0,1,2,3", 30, 0, "RedCandy:15,BlueCandy:15,GreenCandy:15,PurpleCandy:15")]
    [InlineData(6, GameMode.Classic, 7, "0,1,2,3,4", 0, 90, "Score:2000")]
    [InlineData(12, GameMode.Universal, 7, "0,1,2,3", 40, 0,
        "Blackberry:1,Watermelon:1,Filler2:4,Filler3:4,BeeBee:1,BeeTwist:1,BeeCross:1,BeeJocker:1")]
    public void A_level_of_each_mode_loads_with_its_size_colours_targets_and_moves(
        int level, GameMode mode, int size, string colours, int moves, int time, string targets)
    {
        TestWorld.Fresh();
        var meta = Load(level);
        Assert.Equal(level.ToString(), meta.Id);
        Assert.Equal(mode, meta.GameMode);
        // The actual dimensions cover only the part of the grid in use (5x5 for level 1), while
        // CellsMap itself is always 9x9, as the next test checks.
        Assert.Equal(new Index2D(size, size), meta.GetActualFieldDimensions());
        Assert.Equal(colours, string.Join(",", meta.Colours));
        Assert.Equal(moves, meta.MoveLimit);
        Assert.Equal(time, meta.TimeLimit);
        // A level counts as timed exactly when its time limit is above zero.
        Assert.Equal(time > 0, meta.IsTimeLimitedLevel);
        // Targets are joined in the order that TargetTypesHelper returns them, so that order is
        // part of what the test checks.
        Assert.Equal(targets, string.Join(",", TargetTypesHelper.GetTargets(meta).Select(t => t.Type + ":" + t.Value)));
    }

    [Fact]
    public void The_level_set_opens_level_by_level()
    {
        TestWorld.Fresh();
        var map = GameMapMetaManager.Instance;
        var levels = new List<LevelMetadata>();
        // Levels are counted from 1 up to the first missing number, so a gap would end the count
        // early and fail the comparison with map.LastLevel.
        for (int i = 1; LevelDataLoader.IsHaveLevel(i, true); i++)
        {
            levels.Add(Load(i));
        }
        Assert.Equal(map.LastLevel, levels.Count);
        // Bonus levels such as 1001 fall outside the numbered run, so each one is checked for
        // existence and loaded on its own.
        foreach (var bonus in map.BonusLevels)
        {
            Assert.True(LevelDataLoader.IsHaveLevel(bonus.LevelId, true));
            levels.Add(Load(bonus.LevelId));
        }
        foreach (var meta in levels)
        {
            // Whatever its mode, every level stores a full 9x9 grid, three score targets, two
            // ingredient entries and at least one target.
            Assert.Equal(9, meta.CellsMap.Length);
            Assert.All(meta.CellsMap, row => Assert.Equal(9, row.Length));
            Assert.Equal(3, meta.ScoreTargets.Length);
            Assert.Equal(2, meta.Ingredients.Length);
            Assert.NotEmpty(TargetTypesHelper.GetTargets(meta));
        }
    }

    [Fact]
    public void The_map_gives_the_chapter_and_the_lock_of_a_level()
    {
        TestWorld.Fresh();
        var map = GameMapMetaManager.Instance;
        Assert.Equal(3, map.ChaptersCount);
        // Level 7 belongs to chapter 1 and level 11 to chapter 2; bonus level 1001 also maps to
        // chapter 1.
        Assert.Equal(1, map.GetChapterForLevel(7));
        Assert.Equal(2, map.GetChapterForLevel(11));
        Assert.Equal(1, map.GetChapterForLevel(1001));
        // The lock after level 5 needs 6 stars and costs 30 coins, which is exactly the starting
        // balance that the map test in MenuTests spends.
        var lockMeta = map.GetLockMeta(5);
        Assert.Equal(6, lockMeta.StarsAmount);
        Assert.Equal(30, lockMeta.UnlockCost);
        Assert.Equal(1, lockMeta.ViewId);
        Assert.True(map.LevelIsBonus(1001));
        Assert.Equal(4, map.GetLockMeta(1001).StarsAmount);
        // Awards are read by position: entry 3 is money, giving 10 for one star, and entry 5 is
        // booster3.
        Assert.Equal("money", map.Meta.Awards[3].Id);
        Assert.Equal(10, map.Meta.Awards[3].Star1Count);
        Assert.Equal("booster3", map.Meta.Awards[5].Id);
    }

    [Fact]
    public void A_price_a_setting_a_chest_drop_and_a_collection_read_back_as_written()
    {
        TestWorld.Fresh();
        Assert.Equal(20, MoneyService.GetPrice("booster4"));
        // Five booster4 cost 80, not five times the single price of 20, so the price for a count
        // is its own value in the data.
        Assert.Equal(80, MoneyService.GetPrice("booster4", 5));
        Assert.Equal(10, MoneyService.GetPrice("life"));
        Assert.Equal(275, MoneyService.GetInapMeta(MoneySet.coins2).TotalAmount);
        // Finishing level 1 with 3 stars earns 3 coins.
        Assert.Equal(3, MoneyService.GetMoneyAmoutForLevelFinishing(1, 3));

        var settings = GameplaySettingsProvider.Instnace;
        Assert.Equal(20, settings.ScoresValues.BaseRemoveRegularCandyScore);
        Assert.Equal(1.5f, settings.ScoresValues.Match4PerCandyFactor);
        Assert.Equal(5, settings.BonusResourcesValues.ContinueGameBonusMoves);
        Assert.True(settings.Metadata.Gameplay.ShopBonusLifesAvalilable);

        // Chest setup "0" uses the drop profile "first", whose money award has a maximum of 20.
        var chests = ChestsDropProvider.Meta;
        Assert.Equal(86400, chests.Settings.OpenDailyChestPeriodSeconds);
        Assert.Equal("first", chests.DropByChestSetup["0"].Profile);
        Assert.Equal(20, chests.DropProfiles["first"].DropAwards["money"].Max);
        // The drop is random, so the test only requires a money award between 10 and 20.
        var drop = ChestDropService.GenerateChestDrop(0);
        Assert.Contains(drop.Awards, a => a.Id == "money" && a.Count >= 10 && a.Count <= 20);

        var collections = CollectionsProvider.Meta;
        Assert.Equal(0.5f, collections.General.ChanceFactorPerInventoryItem);
        Assert.Equal(3, collections.Collections["fruits"].Items["fruits_1"].MaxCount);
        // Building the fruits collection awards 50 coins and loses its items; MenuTests relies on
        // this when it expects 30 + 50 = 80 coins.
        Assert.Equal(50, collections.Collections["fruits"].Build.Awards["money"]);
        Assert.True(collections.Collections["fruits"].Build.LooseItems);
    }

    [Fact]
    public void Every_language_file_and_the_tutorials_are_read()
    {
        TestWorld.Fresh();
        var reader = LanguageXmlReader.Instance;
        // Each Read replaces Data with a new dictionary, so the English one is kept to check that
        // the second language defines exactly the same keys.
        reader.Read(SystemLanguage.English);
        var english = reader.Data;
        reader.Read(SystemLanguage.Ukrainian);
        Assert.NotSame(english, reader.Data);
        Assert.Equal(english.Keys.OrderBy(k => k), reader.Data.Keys.OrderBy(k => k));
        Assert.Equal("Играть", reader.Data["targetsBtnPlay"]);

        // For an unknown language the Translator falls back to the English text.
        Translator.Language = SystemLanguage.Unknown;
        Assert.Equal("Play", Translator.Translate("targetsBtnPlay"));
        // Tutorial 1 has two steps, and the second one marks the candies at (4,5) and (4,6); every
        // step's text key must exist in the English file.
        var tutor = TutorXMLReader.Instance.Data[1];
        Assert.Equal(2, tutor.Steps.Count);
        Assert.Equal(new[] { new Index2D(4, 5), new Index2D(4, 6) }, tutor.Steps[1].Candies);
        Assert.All(tutor.Steps, s => Assert.True(english.ContainsKey(s.TextKey)));
    }
}
