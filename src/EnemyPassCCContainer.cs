/*
 * Maps an XML list of enemy_pass entries, each with level and collision_number attributes and a
 * pass value, onto CCEnemyPass objects. The XML is read either from a Resources text asset by path
 * or from a string.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

[System.Serializable]
public class CCEnemyPassContainer 
{
    [XmlArray("enemy_passes"), XmlArrayItem("enemy_pass")]
    public List<CCEnemyPass> ccEnemyPasses = new List<CCEnemyPass>();

    public static CCEnemyPassContainer Load(string path)
    {
        // No XmlRoot is declared, so the document's root element must be named
        // CCEnemyPassContainer and must hold enemy_passes.
        var serializer = new XmlSerializer(typeof(CCEnemyPassContainer));
        var textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load(path);
        var stream = new StringReader(textAsset.text);
        return serializer.Deserialize(stream) as CCEnemyPassContainer;
    }


    public static CCEnemyPassContainer LoadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(CCEnemyPassContainer));

        return serializer.Deserialize(new StringReader(text)) as CCEnemyPassContainer;
    }
}

[System.Serializable]
public class CCEnemyPass
{
    [XmlAttribute("level")]
    public int level;

    [XmlAttribute("collision_number")]
    public int collisionNumber;

    public int pass;

}
