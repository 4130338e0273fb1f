using UnityEngine;

/// <summary>
/// One endless field theme: the bottom part and the two alternating default parts.
/// </summary>
[System.Serializable]
public class BotDefFieldSprites
{
    public string id;
    public Sprite botSprite;
    public Sprite defaultSprite;
    public Sprite defaultSprite2;
}
