// Stand-in for the game's achievements wrapper over Google Play Games: counts the steps per
// achievement and records unlocks.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServiceGooglePlay
{
    public static Action OnGooglePlayConnected;

    public static ServiceGooglePlay Instance { get; } = new ServiceGooglePlay();

    public readonly Dictionary<string, int> Steps = new Dictionary<string, int>();
    public readonly List<string> Unlocked = new List<string>();

    public void IncrementAchievement(string id, int steps)
    {
        Steps.TryGetValue(id, out int current);
        Steps[id] = current + steps;
        Debug.Log("[Achievements] " + id + " +" + steps + " = " + Steps[id]);
    }

    public void UnlockAchievement(string id)
    {
        if (!Unlocked.Contains(id))
        {
            Unlocked.Add(id);
        }
        Debug.Log("[Achievements] unlock " + id);
    }
}
