/*
 * Serializable stats for one suit level: power limits, yaw effect and upgrade coin cost.
 */
using UnityEngine;

[System.Serializable]
public class SuitAttributes
{
    public int characterLevel;

    public float maxNormalPower;

    public float maxDivingPower;

    public float yawEffect;

    public int upgradeCoinCost;
}
