using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites of each endless field theme.
/// </summary>
public class NewEndlessCustomizeManager : MonoBehaviour
{
    public static NewEndlessCustomizeManager instance;

    [SerializeField] private List<BotDefFieldSprites> fieldSprites = new List<BotDefFieldSprites>();

    private void Awake()
    {
        instance = this;
    }

    public BotDefFieldSprites GetSpritesField(string id)
    {
        return fieldSprites.Find(f => f.id == id);
    }

    /// <summary>
    /// The old theme's default sprite, then the new theme's.
    /// </summary>
    public Sprite[] GetTransitionSprites(string oldId, string newId)
    {
        return new[] { GetSpritesField(oldId).defaultSprite, GetSpritesField(newId).defaultSprite };
    }
}
