/*
 * XML model of per-level bot spawn configs. The container holds configs, each with a level and bot
 * entries giving an id, a probability and a count. ConfigsContainer.Load deserializes it from a
 * Resources TextAsset.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class Config
{
    [XmlAttribute("level")]
    public int level;
    
    [XmlArray("bots"), XmlArrayItem("bot")] 
    public List<Botconf> bots = new List<Botconf>();
}

[System.Serializable]
public class Botconf
{
    [XmlAttribute("id")]
    public string id;
    /// <summary>
    /// Bound to the XML attribute spelled probablity.
    /// </summary>
    [XmlAttribute("probablity")]
    public int probability;
    [XmlAttribute("count")]
    public int count;
}

[System.Serializable]
public class ConfigsContainer
{
    [XmlArray("configs"), XmlArrayItem("config")] 
    public List<Config> configs = new List<Config>();

    public static ConfigsContainer Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(ConfigsContainer));
        TextAsset _xml = (TextAsset) Resources.Load(path);
        return serializer.Deserialize(new StringReader(_xml.text)) as ConfigsContainer;
    }
}
