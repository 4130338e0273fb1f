/*
 * Turns XML of enemy_pass entries into WCEnemyPassGroup objects, each with level, collision_number
 * and pass. The XML is taken from a Resources text asset by path or from a string, under a root
 * element named WCEnemyPassContainerGroup.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

[System.Serializable]
public class WCEnemyPassContainerGroup
{
    [XmlArray("enemy_passes"), XmlArrayItem("enemy_pass")]
    public List<WCEnemyPassGroup> wcEnemyPasses = new List<WCEnemyPassGroup>();

    public static WCEnemyPassContainerGroup Load(string path)
    {
        var serializer = new XmlSerializer(typeof(WCEnemyPassContainerGroup));
        var textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load(path);
        var stream = new StringReader(textAsset.text);
        return serializer.Deserialize(stream) as WCEnemyPassContainerGroup;
    }


    public static WCEnemyPassContainerGroup LoadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(WCEnemyPassContainerGroup));
        return serializer.Deserialize(new StringReader(text)) as WCEnemyPassContainerGroup;
    }
}

[System.Serializable]
public class WCEnemyPassGroup
{
    [XmlAttribute("level")]
    public int level;

    [XmlAttribute("collision_number")]
    public int collisionNumber;

    /// <summary>
    /// With no XmlAttribute on it, pass is mapped to a child element named pass.
    /// </summary>
    public int pass;

}
