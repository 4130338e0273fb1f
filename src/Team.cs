/*
 * Keeps a team's group-table totals by adding or subtracting whole matches, and loads the team
 * catalogue from an XML text resource. SetResult counts a match and remembers it; RevertPrevious
 * takes that one match back out only once, so a revert followed by SetResult rewrites a result
 * without double counting.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A catalogue team and its World Cup group record: 3 points a win, 1 a draw. The last result
/// is kept so that a rewritten match can be taken back out.
/// </summary>
[System.Serializable]
public class Team
{
    [XmlAttribute("id")]
    public string id;
    [XmlAttribute("name")]
    public string name;
    [XmlAttribute("complexity")]
    public int complexity;

    public int played;
    public int won;
    public int drawn;
    public int lost;
    public int goalsFor;
    public int goalsAgainst;
    public int points;

    public bool hasPrevious;
    public int previousScored;
    public int previousConceded;

    /// <summary>
    /// A second call without RevertPrevious leaves the first match counted, and only the newer one
    /// can then be taken out.
    /// </summary>
    public void SetResult(int scored, int conceded)
    {
        AddMatch(scored, conceded, 1);
        hasPrevious = true;
        previousScored = scored;
        previousConceded = conceded;
    }

    public void RevertPrevious()
    {
        if (hasPrevious)
        {
            AddMatch(previousScored, previousConceded, -1);
            hasPrevious = false;
        }
    }

    /// <summary>
    /// sign is 1 to add or -1 to remove; a 2-1 win with -1 lowers played and won by 1, goalsFor by
    /// 2, goalsAgainst by 1 and points by 3.
    /// </summary>
    private void AddMatch(int scored, int conceded, int sign)
    {
        played += sign;
        goalsFor += sign * scored;
        goalsAgainst += sign * conceded;
        if (scored > conceded)
        {
            won += sign;
            points += sign * 3;
        }
        else if (scored == conceded)
        {
            drawn += sign;
            points += sign;
        }
        else
        {
            lost += sign;
        }
    }
}

[System.Serializable]
public class TeamsContainer
{
    [XmlArray("teams"), XmlArrayItem("team")]
    public List<Team> teams = new List<Team>();

    public static TeamsContainer Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(TeamsContainer));
        TextAsset _xml = (TextAsset) Resources.Load(path);
        return serializer.Deserialize(new StringReader(_xml.text)) as TeamsContainer;
    }
}
