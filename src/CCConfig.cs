/*
 * XML model of per-level configs. Each config names a team, ball and field id and holds numbered
 * stages, and each stage lists bots with an id, a probability and a count. CCConfigsContainer.Load
 * deserializes a Resources TextAsset into the container.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class CCConfig
{
    [XmlAttribute("level")]
    public int level;
    [XmlAttribute("teamId")]
    public string teamId;
    [XmlAttribute("ballId")]
    public string ballId;
    [XmlAttribute("fieldId")]
    public string fieldId;
    [XmlArray("stages"), XmlArrayItem("stage")] 
    public List<CCStageconf> stages =new List<CCStageconf>();
}

[System.Serializable]
public class CCBotconf
{
    [XmlAttribute("id")]
    public string id;
    /// <summary>
    /// The XML attribute is spelled probablity, so data files must use that spelling; otherwise the
    /// value stays 0.
    /// </summary>
    [XmlAttribute("probablity")]
    public int probability;
    [XmlAttribute("count")]
    public int count;
}
[System.Serializable]
public class CCStageconf
{
    [XmlAttribute("stageNumber")] 
    public int stageNumber;
    [XmlArray("bots"), XmlArrayItem("bot")] 
    public List<CCBotconf> bots = new List<CCBotconf>();
}

[System.Serializable]
public class CCConfigsContainer
{
    [XmlArray("configs"), XmlArrayItem("config")] 
    public List<CCConfig> configs = new List<CCConfig>();

    public static CCConfigsContainer Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(CCConfigsContainer));
        TextAsset _xml = (TextAsset) Resources.Load(path);
        return serializer.Deserialize(new StringReader(_xml.text)) as CCConfigsContainer;
    }
}
