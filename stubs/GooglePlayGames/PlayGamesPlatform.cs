// Stand-in for Google Play Games: signing out leaves Social.localUser signed out, as it always is here.
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly List<string> Sent = new List<string>();

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void SignOut()
        {
            Sent.Add("SignOut");
            Debug.Log("[PlayGames] sign out");
        }
    }
}
