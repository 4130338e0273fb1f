/*
 * Deserializes a list of enemy_pass entries into WCEnemyPass objects, each holding level,
 * collision_number and pass. The XML comes from a Resources text asset loaded by path or from text
 * passed in.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

[System.Serializable]
public class WCEnemyPassContainer 
{
    [XmlArray("enemy_passes"), XmlArrayItem("enemy_pass")]
    public List<WCEnemyPass> wcEnemyPasses = new List<WCEnemyPass>();

    public static WCEnemyPassContainer Load(string path)
    {
        var serializer = new XmlSerializer(typeof(WCEnemyPassContainer));
        // A path with no asset behind it makes Resources.Load return null, and reading text from
        // it then throws.
        var textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load(path);
        var stream = new StringReader(textAsset.text);
        return serializer.Deserialize(stream) as WCEnemyPassContainer;
    }


    public static WCEnemyPassContainer LoadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(WCEnemyPassContainer));
        return serializer.Deserialize(new StringReader(text)) as WCEnemyPassContainer;
    }
}

[System.Serializable]
public class WCEnemyPass
{
    [XmlAttribute("level")]
    public int level;

    [XmlAttribute("collision_number")]
    public int collisionNumber;

    public int pass;

}
