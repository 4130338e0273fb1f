// Stand-in for Fabric Crashlytics: records each breadcrumb it is told and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static readonly List<string> Sent = new List<string>();

        public static void Log(string message)
        {
            Sent.Add(message);
            Debug.Log("[Crashlytics] " + message);
        }
    }
}
