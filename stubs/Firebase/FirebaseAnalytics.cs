// Stand-in for Firebase Analytics: records each screen it is told of and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<string> Sent = new List<string>();

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Sent.Add(screenName + "/" + screenClass);
            Debug.Log("[FirebaseAnalytics] screen " + screenName + " (" + screenClass + ")");
        }
    }
}
