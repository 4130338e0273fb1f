// Stand-in for the Wwise sound engine: records each sound event posted and logs it.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    public static readonly List<string> Sent = new List<string>();

    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        Sent.Add(eventName);
        Debug.Log("[Sound] " + eventName);
        return (uint)Sent.Count;
    }
}
