/*
 * Serves inspector-filled sprite lists through a static Instance set in Awake; flags are looked up
 * by sprite name, while both preview lists are handed out whole.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The flags and team previews, found by sprite name.
/// </summary>
public class ServiceSprites : MonoBehaviour
{
    public static ServiceSprites Instance;

    [SerializeField] private List<Sprite> flags = new List<Sprite>();
    [SerializeField] private List<Sprite> teamColoredPreviews = new List<Sprite>();
    [SerializeField] private List<Sprite> crazyTeamColoredPreviews = new List<Sprite>();

    private void Awake()
    {
        Instance = this;
    }

    public Sprite GetFlag(string id)
    {
        // Gives the first sprite whose name equals id, or null when none matches.
        return flags.Find(s => s.name == id);
    }

    public List<Sprite> GetTeamColoredPreviews()
    {
        return teamColoredPreviews;
    }

    public List<Sprite> GetCrazyTeamColoredPreviews()
    {
        return crazyTeamColoredPreviews;
    }
}
