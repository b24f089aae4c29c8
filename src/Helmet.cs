/*
 * Serializable shop entry for a helmet, with model and texture paths, two prices and the abilities
 * it carries.
 */
using UnityEngine;

[System.Serializable]
public class Helmet
{

    // 头盔名字
    public string helmetName;
    public string nameForShow;
    //预制体资源路径
    public string helmetModelMeshLoadPath;
    public string helmetTextureLoadPath;

    //金币价格
    public int coinPrice;
    //超级币价格
    public int superCoinPrice;


    //对头盔附带能力进行枚举
    public HelmetAbility[] helmetAbilities;

}
