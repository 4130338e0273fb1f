// Stand-in for the AppMetrica analytics service: records each event reported and logs it.
using System.Collections.Generic;
using UnityEngine;

public class AppMetrica
{
    public static readonly List<string> Sent = new List<string>();

    public static AppMetrica Instance { get; } = new AppMetrica();

    public void ReportEvent(string message)
    {
        Sent.Add(message);
        Debug.Log("[AppMetrica] " + message);
    }
}
