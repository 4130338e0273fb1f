// Stand-in for the Lean Localization plug-in: the current language and its phrases, read from
// Resources/Localization/<language>.txt, one "Key = Text" a line.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization
    {
        private static string language = "English";
        private static Dictionary<string, string> phrases;

        public static string CurrentLanguage
        {
            get { return language; }
            set
            {
                language = value;
                phrases = null;
            }
        }

        // The phrase for the key in the current language; the fallback when there is none.
        public static string GetTranslationText(string name, string fallback = null)
        {
            if (phrases == null)
            {
                phrases = new Dictionary<string, string>();
                var asset = Resources.Load("Localization/" + language) as TextAsset;
                foreach (string line in asset != null ? asset.text.Split('\n') : new string[0])
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        phrases[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            return phrases.TryGetValue(name, out string text) ? text : fallback;
        }
    }
}
