/*
 * Serializable shop entry for a suit: names, model and texture paths, an icon, two prices, an
 * upgrade count and attribute entries for each level.
 */
using UnityEngine;

[System.Serializable]
public class Suit
{
    // 球衣名字
    public string suitName;
    public string playerName;
    public string aiName;
    public string playerModelMeshLoadPath;
    public string suitTextureLoadPath;

    public string suitSpriteName;

    //金币价格
    public int coinPrice;
    //超级币价格
    public int superCoinPrice;

    //能够升级的次数（如果超过此次数，就会变回最初的状态）
    public int NumberOfUpgrades;

    //对队服提供对不同属性的增益或减损进行枚举，需要包起来
    public SuitAttributes[] suitAttributes;

}
