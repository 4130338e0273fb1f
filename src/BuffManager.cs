/*
 * Picks the buff prefab to spawn at a given place from buff configurations supplied by ServiceXML.
 * The level stage sets the tier (stage modulo 3 gives low, middle or hard) and the configuration
 * group (stage divided by 6), so stage 7 uses the middle tier of group 1. GetRandomConfBuff must
 * run before GetBuff, because GetBuff reuses the index it stores.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BuffManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by ChangeTypeBuff: element 0 for "B", 1 for "S" and 2 for "F".
    /// </summary>
    [SerializeField] private List<GameObject> buffs = new List<GameObject>();

    /// <summary>
    /// Set only by GetRandomConfBuff, so every GetBuff call in between reads the same
    /// configuration.
    /// </summary>
    private int rndConf;

    public GameObject GetBuff(int place)
    {
        switch (MainRoot.Instance.userConfig.levelStage % 3)
        {
            case 0:
                return TypeLowBuff(place);            
            case 1:
                return TypeMiddleBuff(place);
            case 2:
                return TypeHardBuff(place);
        }

        return null;
    }

    public void GetRandomConfBuff()
    {
        rndConf = 0;

        switch (MainRoot.Instance.userConfig.levelStage % 3)
        {
            case 0:
                // Integer Random.Range excludes the upper bound, so a tier with four
                // configurations yields 0 to 3.
                rndConf = UnityEngine.Random.Range(0, ServiceXML.Instance.GetBuffLow(MainRoot.Instance.userConfig.levelStage / 6).Count);
                break;
            case 1:
                rndConf = UnityEngine.Random.Range(0, ServiceXML.Instance.GetBuffMiddle(MainRoot.Instance.userConfig.levelStage / 6).Count);
                break;
            case 2:
                rndConf = UnityEngine.Random.Range(0, ServiceXML.Instance.GetBuffHard(MainRoot.Instance.userConfig.levelStage / 6).Count);
                break;
        }
    }

    private GameObject TypeLowBuff(int place)
    {
        var tempList = ServiceXML.Instance.GetBuffLow(MainRoot.Instance.userConfig.levelStage / 6)[rndConf].typeBuff;
        // rndConf is used twice: as the configuration index and as the id the entry must carry,
        // together with the requested place.
        var finded = tempList.Find(x => x.id == rndConf && x.place == place);


        var tempBuffType = ChangeTypeBuff(finded.buff);

        // Letters other than B, S or F give -1, which becomes a null result.
        if (tempBuffType != -1)
            return buffs[tempBuffType];
        else
            return null;
    }
    private GameObject TypeMiddleBuff(int place)
    {
        var tempList = ServiceXML.Instance.GetBuffMiddle(MainRoot.Instance.userConfig.levelStage / 6)[rndConf].typeBuff;
        var finded = tempList.Find(x => x.id == rndConf && x.place == place);


        var tempBuffType = ChangeTypeBuff(finded.buff);

        if (tempBuffType != -1)
            return buffs[tempBuffType];
        else
            return null;
    }
    private GameObject TypeHardBuff(int place)
    {
        var tempList = ServiceXML.Instance.GetBuffHard(MainRoot.Instance.userConfig.levelStage / 6)[rndConf].typeBuff;
        var finded = tempList.Find(x => x.id == rndConf && x.place == place);


        var tempBuffType = ChangeTypeBuff(finded.buff);

        if (tempBuffType != -1)
            return buffs[tempBuffType];
        else
            return null;
    }

    private int ChangeTypeBuff(string type)
    {
        switch (type)
        {
            case "B":
                return 0;
            case "S":
                return 1;
            case "F":
                return 2;
            default:
                return -1;
        }            
    }
}
