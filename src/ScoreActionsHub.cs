/*
 * Turns board events into score points and keeps a countdown of how many of each level target
 * still earn a bonus. Removal, spawn and collection handlers look up a base score by the item's
 * exact runtime type, scale it, and then try to decrement the matching target. While that target
 * still has a positive remainder, the score is multiplied by TargetItemsScoreFactor. A chain
 * multiplier grows with each scored match until ResetScoreMultiplier sets it back to 1, and every
 * award is added to Score.
 */
using System;
using System.Collections.Generic;

public class ScoreActionsHub : IScoreActionsHub
{
    private int _score;
    public int Score
    {
        get { return _score; }
        private set
        {
            _score = value;

            DebugUtils.Log("Controller Score : " + value, DebugLevel.Debug);
        }
    }

    /// <summary>
    /// Chain multiplier used by GetCandiesMatchedScoreFactor; it starts at 1 and only grows until
    /// it is reset.
    /// </summary>
    private float _scoreMultiplier = 1;

    /// <summary>
    /// Remaining count per target type. Each counted item decrements it, and once it reaches 0 that
    /// target stops earning the bonus.
    /// </summary>
    private readonly Dictionary<TargetType, int> _levelTargets = new Dictionary<TargetType, int>();

    /// <summary>
    /// Static readonly tables are filled once, when the type is first initialized, so they hold the
    /// settings values read at that moment. Keys are exact runtime types, so a subclass not listed
    /// here scores 0.
    /// </summary>
    static readonly Dictionary<Type, int> ScoresForCells = new Dictionary<Type, int>()
    {
        {typeof (JellyCell), GameplaySettingsProvider.Instnace.ScoresValues.JellyRemoved},
        {typeof (StarJellyCell), GameplaySettingsProvider.Instnace.ScoresValues.JellyRemoved},
        {typeof (LockedCell), GameplaySettingsProvider.Instnace.ScoresValues.LockStageRemoved},
        {typeof (IceCell), GameplaySettingsProvider.Instnace.ScoresValues.IceRemoved},
        {typeof (GumCell), GameplaySettingsProvider.Instnace.ScoresValues.WallStageRemoved},
        {typeof (PopcornCell), GameplaySettingsProvider.Instnace.ScoresValues.PopcornRemoved},
        {typeof (CannonLockCell), GameplaySettingsProvider.Instnace.ScoresValues.CannonLockStageRemoved},
        {typeof (FillerCell), GameplaySettingsProvider.Instnace.ScoresValues.FillerSpawned},
    };

    static readonly Dictionary<Type, int> ScoresForCandies = new Dictionary<Type, int>()
    {
        {typeof (TwistCandy), GameplaySettingsProvider.Instnace.ScoresValues.TwistRemoved},
        {typeof (CrossCandy), GameplaySettingsProvider.Instnace.ScoresValues.CrossRemoved},
        {typeof (BeeCandy), GameplaySettingsProvider.Instnace.ScoresValues.BeeRemoved},
        {typeof (JockerCandy), GameplaySettingsProvider.Instnace.ScoresValues.JockerRemoved},
        {typeof (OrdynaryCandy), GameplaySettingsProvider.Instnace.ScoresValues.BaseRemoveRegularCandyScore},
        {typeof (UncoloredCandy), GameplaySettingsProvider.Instnace.ScoresValues.BaseRemoveRegularCandyScore},
        {typeof (UncoloredCandyUpgraded), GameplaySettingsProvider.Instnace.ScoresValues.BaseRemoveRegularCandyScore},
        {typeof (ClamberCandy), GameplaySettingsProvider.Instnace.ScoresValues.ClamberRemoved},
        {typeof (BombCandy), GameplaySettingsProvider.Instnace.ScoresValues.BombRemoved},
        {typeof (BowCandy), GameplaySettingsProvider.Instnace.ScoresValues.BowRemoved},
        {typeof (FillerWellCandy), GameplaySettingsProvider.Instnace.ScoresValues.FillerWellRemoved},
    };

    public static int GetScoreForCell(ICell cell)
    {
        if (!ScoresForCells.ContainsKey(cell.GetType()))
            return 0;

        return ScoresForCells[cell.GetType()];
    }

    public static bool HasScoreForCandy(ICandy candy)
    {
        return candy != null && ScoresForCandies.ContainsKey(candy.GetType());
    }

    public static int GetScoreForCandy(ICandy candy)
    {
        if (!HasScoreForCandy(candy))
            return 0;

        return ScoresForCandies[candy.GetType()];
    }

    /// <summary>
    /// Maps an item's exact runtime type to the target it counts toward. Both uncoloured kinds
    /// share TargetType.Uncolored, and CrossCandy counts for Bear.
    /// </summary>
    static readonly Dictionary<Type, TargetType> TargetTypesForItems = new Dictionary<Type, TargetType>()
    {
        {typeof (JellyCell), TargetType.Jelly},
        {typeof (StarJellyCell), TargetType.JellyStars},
        {typeof (LockedCell), TargetType.Locks},
        {typeof (IceCell), TargetType.Ice},
        {typeof (GumCell), TargetType.Gum},
        {typeof (PopcornCell), TargetType.Popcorn},
        {typeof (FillerCell), TargetType.Filler},
        {typeof (WatermelonFruit), TargetType.Watermelon},
        {typeof (BlackberryFruit), TargetType.Blackberry},
        {typeof (TwistCandy), TargetType.Twist},
        {typeof (CrossCandy), TargetType.Bear},
        {typeof(BeeCandy), TargetType.Bee},
        {typeof (JockerCandy), TargetType.Jocker},
        {typeof (ClamberCandy), TargetType.Clamber},
        {typeof (BombCandy), TargetType.Bomb},
        {typeof (BowCandy), TargetType.Bow},
        {typeof (UncoloredCandyUpgraded), TargetType.Uncolored},
        {typeof (UncoloredCandy), TargetType.Uncolored},
    };

    static readonly Dictionary<CandyColors, TargetType> TargetTypesForColors = new Dictionary<CandyColors, TargetType>()
    {
        {CandyColors.Red, TargetType.RedCandy},
        {CandyColors.Green, TargetType.GreenCandy},
        {CandyColors.Blue, TargetType.BlueCandy},
        {CandyColors.Violet, TargetType.PurpleCandy},
        {CandyColors.Yellow, TargetType.YellowCandy},
        {CandyColors.Orange, TargetType.OrangeCandy},
    };

    /// <summary>
    /// Duplicate target types in the list make Dictionary.Add throw. The filler target is reduced
    /// by the fillers already on the field, so a target of 10 with 3 fillers present leaves 7 to
    /// earn the bonus.
    /// </summary>
    public ScoreActionsHub(List<Target> targetsList)
    {
        foreach (Target target in targetsList)
        {
            _levelTargets.Add(target.Type, target.Value);
        }

        if (_levelTargets.ContainsKey(TargetType.Filler))
        {
            _levelTargets[TargetType.Filler] -= AppModel.LevelModel.FillersOnFieldCount;
        }
    }

    /// <summary>
    /// Returns true and consumes one unit only when the item's type maps to a target that the level
    /// has and whose remainder is above 0. Callers use the result to apply the target bonus.
    /// </summary>
    public bool DecreseLevelTargetForItem(Type itemType)
    {
        if (!TargetTypesForItems.ContainsKey(itemType))
            return false;

        TargetType targetType = TargetTypesForItems[itemType];

        if (!_levelTargets.ContainsKey(targetType) || _levelTargets[targetType] <= 0)
            return false;

        _levelTargets[targetType] -= 1;

        return true;
    }

    /// <summary>
    /// Uses the indexer directly, so a colour missing from TargetTypesForColors throws
    /// KeyNotFoundException; only the six listed colours are valid here.
    /// </summary>
    public bool DecreseLevelTargetForColor(CandyColors color)
    {
        TargetType targetType = TargetTypesForColors[color];

        if (!_levelTargets.ContainsKey(targetType) || _levelTargets[targetType] <= 0)
            return false;

        _levelTargets[targetType] -= 1;

        return true;
    }

    public void ResetScoreMultiplier()
    {
        _scoreMultiplier = 1;
    }

    /// <summary>
    /// Returns the per-candy factor for this match: the combination's base factor (1 for
    /// combination types not listed) times the current chain multiplier. The multiplier is read
    /// before it is raised. If the per-match bonus were 0.5, three matches in a row would return 1,
    /// 1.5 and 2 times their base factors.
    /// </summary>
    public float GetCandiesMatchedScoreFactor(ICombinationInfo match)
	{
        float scoreMultiplier = 1;
        switch (match.CombinationType)
        {
            case CandyCombinations.Match3:
                scoreMultiplier = GameplaySettingsProvider.Instnace.ScoresValues.Match3PerCandyFactor;
                break;
            case CandyCombinations.Match4Row:
            case CandyCombinations.Match4Square:
                scoreMultiplier = GameplaySettingsProvider.Instnace.ScoresValues.Match4PerCandyFactor;
                break;
            case CandyCombinations.Match5Row:
            case CandyCombinations.Match5Cross:
                scoreMultiplier = GameplaySettingsProvider.Instnace.ScoresValues.Match5PlusPerCandyFactor;
                break;
	    }

        scoreMultiplier *= _scoreMultiplier;

        _scoreMultiplier += GameplaySettingsProvider.Instnace.ScoresValues.AuthoMatchesBounsFactorPerMatch;
		return scoreMultiplier;
	}

    

    /// <summary>
    /// Score for one removed candy starts as the base for its type, and scoreFactorForRegular
    /// scales it only for regular candies. TargetItemsScoreFactor then applies once for a matching
    /// item target and again for a matching colour target, so both can compound. Each step
    /// truncates to int: with base 60, factor 1.5 and target factor 2, the result is 90 and then
    /// 180.
    /// </summary>
    public int OnCandyRemoved(ICandy candy, float scoreFactorForRegular = 1)
	{
	    int score = GetScoreForCandy(candy);

        if (IsRegularCandy(candy))
            score = (int)(score * scoreFactorForRegular);

        // Calling this consumes a unit of the target as a side effect, so passing the same candy
        // through OnCandyRemoved twice would count it twice against the target.
        if (DecreseLevelTargetForItem(candy.GetType()))
            score = (int)(score * GameplaySettingsProvider.Instnace.ScoresValues.TargetItemsScoreFactor);

        if (candy is BaseColoredCandy && DecreseLevelTargetForColor((candy as BaseColoredCandy).Color))
            score = (int)(score * GameplaySettingsProvider.Instnace.ScoresValues.TargetItemsScoreFactor);

        Score += score;
        return score;
	}

    /// <summary>
    /// Bonus is the regular-candy base score times both counts; with a base of 20, 5 cells and 3
    /// twists it adds 300.
    /// </summary>
    public int FinishTwistFreeCellsBonus(int cellsCount, int totalWinTwists)
    {
        int finishBonus = GameplaySettingsProvider.Instnace.ScoresValues.BaseRemoveRegularCandyScore * cellsCount * totalWinTwists;
        Score += finishBonus;

        return finishBonus;
    }

    public int OnFruitCollected(IFruit fruit)
    {
        int score = GameplaySettingsProvider.Instnace.ScoresValues.FruitCollected;

        if (fruit != null && DecreseLevelTargetForItem(fruit.GetType()))
            score = (int)(score * GameplaySettingsProvider.Instnace.ScoresValues.TargetItemsScoreFactor);
        
        Score += score;
        return score;
    }

    /// <summary>
    /// Shared by removal and spawn. Both count the cell type toward its target, so a spawned
    /// FillerCell reduces the Filler target just as a removed JellyCell reduces Jelly.
    /// </summary>
    private int GetCellScore(ICell cell)
    {
        int score = GetScoreForCell(cell);

        if (DecreseLevelTargetForItem(cell.GetType()))
            score = (int)(score * GameplaySettingsProvider.Instnace.ScoresValues.TargetItemsScoreFactor);

        Score += score;

        return score;
    }

    public int OnCellRemoved(ICell cell)
    {
        return GetCellScore(cell);
    }

    public int OnCellSpawned(ICell cell)
    {
        return GetCellScore(cell);
    }

    public int OnBonusTwistCreated()
    {
        Score += GameplaySettingsProvider.Instnace.ScoresValues.EndGameBonusTwist;
        return GameplaySettingsProvider.Instnace.ScoresValues.EndGameBonusTwist;
    }

    /// <summary>
    /// Only these two types take the regular-candy factor; a plain UncoloredCandy is scored at its
    /// base value unscaled.
    /// </summary>
    public bool IsRegularCandy(ICandy candy)
    {
        return candy is OrdynaryCandy || candy is UncoloredCandyUpgraded;
    }
}
