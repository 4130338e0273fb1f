/*
 * XML model of a mode config. Each config carries levelsAmount and the minimum and maximum parts
 * amounts, plus fields given by an id and an isRandom flag. NEConfigsContainer.Load reads a
 * Resources TextAsset and deserializes it into the container of configs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class NEConfig
{
    [XmlAttribute("levelsAmount")]
    public int levelsAmount;
    [XmlAttribute("minPartsAmount")]
    public int minPartsAmount;
    [XmlAttribute("maxPartsAmount")]
    public int maxPartsAmount;
    
    [XmlArray("fields"), XmlArrayItem("field")] 
    public List<NEField> fields = new List<NEField>();
}

[System.Serializable]
public class NEField
{
    [XmlAttribute("id")]
    public string id;
    /// <summary>
    /// XmlSerializer reads this attribute as an XML boolean, so the file must use true, false, 1 or
    /// 0.
    /// </summary>
    [XmlAttribute("isRandom")]
    public bool isRandom;
}

[System.Serializable]
public class NEConfigsContainer
{
    [XmlArray("configs"), XmlArrayItem("config")] 
    public List<NEConfig> configs = new List<NEConfig>();

    public static NEConfigsContainer Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(NEConfigsContainer));
        TextAsset _xml = (TextAsset) Resources.Load(path);
        return serializer.Deserialize(new StringReader(_xml.text)) as NEConfigsContainer;
    }
}
