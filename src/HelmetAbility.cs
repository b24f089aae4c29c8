/*
 * Serializable description of one helmet ability: type, value, level, icon and display text.
 */
using UnityEngine;

[System.Serializable]
public class HelmetAbility
{

    //能力的图片名称，就是图标的名字的路径
    public string helmetAbilitySpriteName;

    public HelmetAbilityType helmetAbilityType;
    public float value;
    public int level;

    public string describe;
}
