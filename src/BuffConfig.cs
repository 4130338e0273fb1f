/*
 * XML-serializable model of buff layouts per level. The container holds configs, and each config
 * has a level attribute and three tier lists (low, middle, hard) of groups. Each group lists buff
 * entries with an id, a place and a buff name. BuffContainer.Load reads a TextAsset from Resources
 * and deserializes the whole tree into a BuffContainer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[System.Serializable]
public class BuffConfig
{
    [XmlAttribute("level")]
    public int level;
    /// <summary>
    /// Each tier list becomes a type_buff_* element whose children are named buffs_low,
    /// buffs_middle or buffs_hard, and each child wraps its own buffs list.
    /// </summary>
    [XmlArray("type_buff_low"), XmlArrayItem("buffs_low")] 
    public List<TypeBuffConfLow> typeBuffsLow = new List<TypeBuffConfLow>();
    [XmlArray("type_buff_middle"), XmlArrayItem("buffs_middle")] 
    public List<TypeBuffConfMiddle> typeBuffsMiddle = new List<TypeBuffConfMiddle>();
    [XmlArray("type_buff_hard"), XmlArrayItem("buffs_hard")] 
    public List<TypeBuffConfHard> typeBuffsHard = new List<TypeBuffConfHard>();
}

/// <summary>
/// The low, middle and hard entry classes share the same id, place and buff attributes; only the
/// tier element names around them differ.
/// </summary>
[System.Serializable]
public class TypeBuffLow
{
    [XmlAttribute("id")]
    public int id;
    [XmlAttribute("place")]
    public int place;
    [XmlAttribute("buff")]
    public string buff;
}
[System.Serializable]
public class TypeBuffConfLow
{
    [XmlArray("buffs"),XmlArrayItem("buff")] 
    public List<TypeBuffLow> typeBuff = new List<TypeBuffLow>();
}


[System.Serializable]
public class TypeBuffMiddle
{
    [XmlAttribute("id")]
    public int id;
    [XmlAttribute("place")]
    public int place;
    [XmlAttribute("buff")]
    public string buff;
}
[System.Serializable]
public class TypeBuffConfMiddle
{
    [XmlArray("buffs"),XmlArrayItem("buff")] 
    public List<TypeBuffMiddle> typeBuff = new List<TypeBuffMiddle>();
}


[System.Serializable]
public class TypeBuffHard
{
    [XmlAttribute("id")]
    public int id;
    [XmlAttribute("place")]
    public int place;
    [XmlAttribute("buff")]
    public string buff;
}
[System.Serializable]
public class TypeBuffConfHard
{
    [XmlArray("buffs"),XmlArrayItem("buff")] 
    public List<TypeBuffHard> typeBuff = new List<TypeBuffHard>();
}



[System.Serializable]
public class BuffContainer
{
    [XmlArray("configs"), XmlArrayItem("config")] 
    public List<BuffConfig> configs = new List<BuffConfig>();

    /// <summary>
    /// path is relative to a Resources folder and is given without an extension. If no asset is
    /// found, Resources.Load returns null and the later _xml.text access throws.
    /// </summary>
    public static BuffContainer Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(BuffContainer));
        TextAsset _xml = (TextAsset) Resources.Load(path);
        return serializer.Deserialize(new StringReader(_xml.text)) as BuffContainer;
    }
}
