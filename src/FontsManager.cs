using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// One font a language, found by the font's name.
/// </summary>
public class FontsManager : MonoBehaviour
{
    public static FontsManager instance;

    [SerializeField] private List<TMP_FontAsset> fonts = new List<TMP_FontAsset>();

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The font named after the language, else the first.
    /// </summary>
    public TMP_FontAsset GetFont(string language)
    {
        TMP_FontAsset font = fonts.Find(f => f.name == language);
        return font != null ? font : fonts[0];
    }
}
