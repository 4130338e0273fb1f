/*
 * XML model of per-level bot configs. WCConfigsContainer holds WCConfig entries, each with a level
 * and bots given by an id, a probability and a count, and Load deserializes it from a Resources
 * TextAsset.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;


[System.Serializable]
public class WCConfig
{
    [XmlAttribute("level")]
    public int level;
    [XmlArray("bots"), XmlArrayItem("bot")] 
    public List<WCBotconf> bots = new List<WCBotconf>();
}

[System.Serializable]
public class WCBotconf
{
    [XmlAttribute("id")] 
    public string id;
    /// <summary>
    /// Bound to the XML attribute spelled probablity, so files must use that spelling.
    /// </summary>
    [XmlAttribute("probablity")] 
    public int probability;
    [XmlAttribute("count")] 
    public int count;
}

[System.Serializable]
public class WCConfigGroup
{
    [XmlAttribute("level")]
    public int level;
    [XmlArray("bots"), XmlArrayItem("bot")] 
    public List<WCBotconfGroup> bots = new List<WCBotconfGroup>();
}

[System.Serializable]
public class WCBotconfGroup
{
    [XmlAttribute("id")]
    public string id;
    [XmlAttribute("probablity")]
    public int probability;
    [XmlAttribute("count")]
    public int count;
}

[System.Serializable]
public class WCConfigsContainer
{
    /// <summary>
    /// Each config element sits under a configs element. List order follows the XML file, and level
    /// values are not checked for duplicates.
    /// </summary>
    [XmlArray("configs"), XmlArrayItem("config")] 
    public List<WCConfig> configs = new List<WCConfig>();

    /// <summary>
    /// A new XmlSerializer is built on every call. path is resolved inside a Resources folder and
    /// given without a file extension.
    /// </summary>
    public static WCConfigsContainer Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(WCConfigsContainer));
        TextAsset _xml = (TextAsset) Resources.Load(path);
        return serializer.Deserialize(new StringReader(_xml.text)) as WCConfigsContainer;
    }
}
