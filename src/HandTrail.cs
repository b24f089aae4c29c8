/*
 * Serializable shop entry for a hand trail: its name, two prefab load paths, an icon name and two
 * prices.
 */
using UnityEngine;

[System.Serializable]
public class HandTrail
{
    // 握持物名字
    public string handTrailName;

    //预制体资源路径
    public string loadPath01;
    public string loadPath02;
    //握持物的图片名称，就是图标的名字的路径
    public string handTrailSpriteName;

    //金币价格
    public int coinPrice;
    //超级币价格
    public int superCoinPrice;


}
