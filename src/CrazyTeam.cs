using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A Crazy Cup opponent; each has an "Alt" twin for when the player picks the same team.
/// </summary>
[System.Serializable]
public class CrazyTeam
{
    [XmlAttribute("id")]
    public string id;
    [XmlAttribute("name")]
    public string name;
}

[System.Serializable]
public class CrazyTeamsContainer
{
    [XmlArray("teams"), XmlArrayItem("team")]
    public List<CrazyTeam> crazyTeams = new List<CrazyTeam>();

    /// <summary>
    /// Loads from Resources; a missing asset at path throws on _xml.text.
    /// </summary>
    public static CrazyTeamsContainer Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(CrazyTeamsContainer));
        TextAsset _xml = (TextAsset) Resources.Load(path);
        return serializer.Deserialize(new StringReader(_xml.text)) as CrazyTeamsContainer;
    }
}
