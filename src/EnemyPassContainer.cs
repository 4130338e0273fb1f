/*
 * Reads enemy_pass entries into EnemyPass objects, each with level and collision_number taken from
 * attributes and a pass value. The source is a Resources text asset found by path, or a string
 * passed in directly.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

[System.Serializable]
public class EnemyPassContainer 
{
    [XmlArray("enemy_passes"), XmlArrayItem("enemy_pass")]
    public List<EnemyPass> enemyPasses = new List<EnemyPass>();

    public static EnemyPassContainer Load(string path)
    {
        // Without an XmlRoot attribute, the serializer expects the root element to be named
        // EnemyPassContainer.
        var serializer = new XmlSerializer(typeof(EnemyPassContainer));
        var textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load(path);
        var stream = new StringReader(textAsset.text);
        return serializer.Deserialize(stream) as EnemyPassContainer;
    }


    public static EnemyPassContainer LoadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(EnemyPassContainer));

        return serializer.Deserialize(new StringReader(text)) as EnemyPassContainer;
    }
}

[System.Serializable]
public class EnemyPass 
{
    [XmlAttribute("level")]
    public int level;

    [XmlAttribute("collision_number")]
    public int collisionNumber;

    /// <summary>
    /// pass has no XML attribute mark, so it is read from a child element named pass rather than
    /// from an attribute.
    /// </summary>
    public int pass;

}
