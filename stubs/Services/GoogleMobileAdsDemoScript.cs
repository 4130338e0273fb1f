// Stand-in for the game's ad wrapper (the ad service): no rewarded video is loaded unless the host
// loads one; a shown video is used up and the next one starts loading.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleMobileAdsDemoScript
{
    public static GoogleMobileAdsDemoScript Instance { get; } = new GoogleMobileAdsDemoScript();

    private readonly List<Action> loadedCallbacks = new List<Action>();
    private readonly List<Action> loadingCallbacks = new List<Action>();
    private bool rewardedLoaded;

    public readonly List<string> Sent = new List<string>();

    private void Send(string line)
    {
        Sent.Add(line);
        Debug.Log("[Ads] " + line);
    }

    // Host hook: a rewarded video has arrived.
    public void LoadRewardedVideo()
    {
        rewardedLoaded = true;
        Send("rewarded video loaded");
        foreach (Action callback in loadedCallbacks.ToArray())
        {
            callback();
        }
    }

    // Host hook: forgets a loaded video and every listener, for a fresh world.
    public void Clear()
    {
        rewardedLoaded = false;
        loadedCallbacks.Clear();
        loadingCallbacks.Clear();
        Sent.Clear();
    }

    public bool CheckRewardBasedVideo()
    {
        return rewardedLoaded;
    }

    public bool CallShowRewardedVideo(Action<bool> onFinished)
    {
        if (!rewardedLoaded)
        {
            Send("no rewarded video to show");
            return false;
        }
        rewardedLoaded = false;
        Send("rewarded video shown");
        onFinished(true);
        foreach (Action callback in loadingCallbacks.ToArray())
        {
            callback();
        }
        return true;
    }

    public void CallShowInterstitial()
    {
        Send("no interstitial loaded");
    }

    public void CallDestroyBanner()
    {
        Send("banner destroyed");
    }

    public void AddRewardedVideoLoadedCallback(Action callback) { loadedCallbacks.Add(callback); }
    public void RemoveRewardedVideoLoadedCallback(Action callback) { loadedCallbacks.Remove(callback); }
    public void AddRewardedVideoLoadingCallback(Action callback) { loadingCallbacks.Add(callback); }
    public void RemoveRewardedVideoLoadingCallback(Action callback) { loadingCallbacks.Remove(callback); }
}
