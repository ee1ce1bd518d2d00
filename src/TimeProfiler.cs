/*
 * Accumulates wall-clock timings per name. StartProfile stamps a start time. EndProfile adds the
 * elapsed seconds to a total, updates the maximum and counts an iteration. LogResults prints the
 * totals, averages and maxima, and Profile wraps an action in both calls. Each name holds a single
 * start time, so overlapping or nested runs under the same name overwrite each other's start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TimeProfiler
{
    private class ProfileInfo
    {
        public DateTime StartTime;
        public double TotalTime;
        public float MaxTime;
        public int Iterations;
        public float AverageTime
        {
            get
            {
                // Example: 3 iterations totalling 0.6 seconds give 0.2. With zero iterations this
                // is 0/0, which yields NaN.
                return (float)(TotalTime / Iterations);
            }
        }
    }

    static TimeProfiler()
    {
        _profiles = new Dictionary<string, ProfileInfo>();
    }

    private static Dictionary<string, ProfileInfo> _profiles;

    public static void StartProfile(string name)
    {
        if (!_profiles.ContainsKey(name))
        {
            _profiles.Add(name, new ProfileInfo());
        }
        // Restarting a name that is already open discards its earlier start without recording it.
        _profiles[name].StartTime = DateTime.Now;
    }

    public static void Profile(string name, Action action)
    {
        StartProfile(name);

        // If the action throws, EndProfile is skipped and nothing is recorded.
        action();

        EndProfile(name);
    }

    public static void EndProfile(string name)
    {
        // Calling this for a name never started throws KeyNotFoundException.
        var profile = _profiles[name];
        var invokeTime = DateTime.Now - profile.StartTime;
        // Milliseconds to seconds; for example, 250 ms becomes 0.25.
        var invokeSeconds = (float)(invokeTime.TotalMilliseconds / 1000);

        profile.TotalTime += invokeSeconds;
        if (invokeSeconds > profile.MaxTime)
        {
            profile.MaxTime = invokeSeconds;
        }
        profile.Iterations++;
    }

    public static void LogResults()
    {
        foreach (var key in _profiles.Keys)
        {
            var profile = _profiles[key];
            Debug.Log("Profiler name = " + key +
                      " total time = " + profile.TotalTime +
                      " iterations = " + profile.Iterations +
                      " average time = " + profile.AverageTime +
                      " max time = " + profile.MaxTime);
        }
    }
}
