/*
 * Picks candy colours from the active colour set, either uniformly or weighted by the active
 * policy against the colours drawn most recently. The colour set comes from SetupUsedColors, or
 * else from the current level's metadata. SetupRandomGenerationPolicy replaces the policy and its
 * history buffer together. GetRandomColorWithPolicy chooses between the uniform draw and the
 * weighted draw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public static class CandyColorHelper
{
    public const int MaxColorsCount = 6;

    /// <summary>
    /// Null until SetupUsedColors runs; while it is null, AvailableColors reads the level metadata
    /// on every access.
    /// </summary>
    static int[] _availableColors;

    public static int[] AvailableColors
    {
        get { return _availableColors ?? AppModel.LevelModel.Metadata.Colours; }
    }

    private static IColorGenerationPolicy _activePolicy = new DefaultColorGenerationPolicy();

    /// <summary>
    /// Ring buffer of indexes into AvailableColors, not colour values. It starts as zeros, so index
    /// 0 counts as recent until the buffer fills.
    /// </summary>
    private static int[] _lastColorIndexes = new int[3];
    private static int _currentLastColorShift = 0;

    public static IColorGenerationPolicy ActivePolicy {
        get { return _activePolicy; }
    }

    public static CandyColors GetRandomColor()
    {
        return (CandyColors)AvailableColors[Random.Range(0, AvailableColors.Length)];
    }

    public static CandyColors GetWeightedRandomColor(CandyColors? decreseWeight = null)
    {
        var index = 0;

        // Each threshold is a running sum of weights. Example with the Hard policy, four colours
        // and history {0,0,2}: weights 1,3,2,3 give thresholds 1,4,6,9, and a draw of 5 picks
        // index 2.
        var thresholds = new int[AvailableColors.Length];
        var totalWeights = 0;
        for (int i = 0; i < AvailableColors.Length; i++)
        {
            int weight = _activePolicy.BaseWeight;
            foreach (var candyIndex in _lastColorIndexes)
            {
                if (candyIndex == i)
                    weight += _activePolicy.WeightPerIntersection;
            }
            if (decreseWeight != null && (int)decreseWeight == AvailableColors[i])
                weight = Mathf.Max(0, weight + _activePolicy.WeightPerIntersection);
            
            thresholds[i] = totalWeights + weight;
            totalWeights += weight;
        }

        // Unity's integer Range excludes its upper bound, so the draw runs from 1 to totalWeights.
        // If no threshold reaches the draw, index stays 0.
        int random = (1 + Random.Range(0, totalWeights));

        for (int i = 0; i < thresholds.Length; i++)
        {
            if (thresholds[i] >= random)
            {
                index = i;
                break;
            }
        }

        // Overwrites the oldest slot, so only the last SaveLastColorsCount picks are remembered.
        if (_currentLastColorShift >= _lastColorIndexes.Length) _currentLastColorShift = 0;
        _lastColorIndexes[_currentLastColorShift] = index;
        _currentLastColorShift++;

        return (CandyColors)AvailableColors[index];
    }

    public static CandyColors GetRandomColor(int[] ignoredColors)
    {
        var colors = new List<int>();
        foreach (var t in AvailableColors)
        {
            if (!ignoredColors.Contains(t))
                colors.Add(t);
        }

        // When every colour is ignored, it falls back to any available colour.
        return colors.Count > 0 ? (CandyColors)colors[Random.Range(0, colors.Count)] : (CandyColors)AvailableColors[Random.Range(0, AvailableColors.Length)];
    }

    public static void SetupRandomGenerationPolicy(IColorGenerationPolicy policy)
    {
        Debug.Log("Set random generation policy to " + policy.Name);
        _activePolicy = policy;
        _lastColorIndexes = new int[policy.SaveLastColorsCount];
    }

    public static void SetupUsedColors(int[] colors)
    {
        _availableColors = colors;
    }

    public static CandyColors GetRandomColorWithPolicy(CandyColors? decreseWeight = null)
    {
        if (!_activePolicy.WeightedRandomEnabled) return GetRandomColor();

        return GetWeightedRandomColor(decreseWeight);
    }

    public static bool SpawnUncoloredCandy()
    {
        // Only when the level enables uncoloured candies, and then with a chance of one in the
        // colour count, e.g. one in five with five colours.
        return AppModel.LevelModel.Metadata.UncoloredCandiesSpawn && Random.Range(0, AvailableColors.Length) == 0;
    }
}

public static class CandyColorsValues
{
    public static readonly int[] All = {0, 1, 2, 3, 4, 5};
}
