/*
 * Turns trigger hits on tagged ring colliders into gameplay effects for the character it is
 * attached to. OnTriggerEnter checks the PlayerController state and applies the ring's effect by
 * tag. It then raises the score or time event for listeners, disables the collider that was hit
 * and saves PlayerData. The Set methods change the per-ring values, which are used for every later
 * ring of that kind. Init must run before an accelerate or time ring is hit, because those cases
 * use the cached player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sage;
using QuavaVan;



//角色碰撞之后的效果功能，需要就挂载到角色模型上
public class CharCollisionCtrl : MonoBehaviour
{
    LevelType curLevelType;
    PlayerController player;

    public event Action<int> OnScoreRingCollision;
    public event Action<float> OnTimeRingCollision;

    /// <summary>
    /// These are the defaults until the setters below replace them.
    /// </summary>
    float accelerate_Ring_Duration = Consts.AccelerateRingBaseDuration;
    int score_Ring_Score = Consts.ScoreRingBaseScore;
    float time_Ring_Time = 3f;

    void OnTriggerEnter(Collider other)
    {
        // Rings only count while the player is controlled and alive. Otherwise the collider stays
        // enabled and can fire again later.
        if (GetComponent<PlayerController>().controlled && !GetComponent<PlayerController>().death)
        {
            switch (other.tag)
            {
                //全身加速
                case "AccelerateRing":
                    AudioManager.Instance.PlaySpeedUpRingSound();
                    SpeedUp(accelerate_Ring_Duration);
                    player.ringNumbers++;
                    break;
                //增加一定时间
                case "TimeRing":
                    AudioManager.Instance.PlayCross();
                    // A time ring gives the same speed-up as an accelerate ring, on top of the
                    // extra time.
                    SpeedUp(accelerate_Ring_Duration);
                    GetComponent<PlayerController>().Timer += time_Ring_Time;
                    if (OnTimeRingCollision != null)
                        OnTimeRingCollision(time_Ring_Time);
                    player.ringNumbers++;
                    break;
                //增加一定分数
                case "ScoreRing":

                    // Score rings neither speed up the player nor add to ringNumbers. The score
                    // only goes to subscribers.
                    AudioManager.Instance.PlayCross();
                    if (OnScoreRingCollision != null)
                        OnScoreRingCollision(score_Ring_Score);
                    break;
                default:
                    break;
            }
            // This runs for every tag, unknown ones included, so any trigger entered while active
            // is switched off after one hit.
            other.enabled = false;//使不能再次被触发
            MSingleton<PlayerData>.Instance.Save();


        }
    }

    /// <summary>
    /// Starts the same duration on both the visual effect and the movement, so CharEffectCtrl and
    /// PlayerController must both be on this object.
    /// </summary>
    void SpeedUp(float duration)
    {

        var charEffectCtrl = GetComponent<CharEffectCtrl>();
        var playerCtrl = GetComponent<PlayerController>();

        charEffectCtrl.StartSpeedUp(duration);
        playerCtrl.StartSpeedUp(duration);
    }

    //===============设置====================

    public void Init(LevelType leveltype)
    {
        curLevelType = leveltype;
        player = GetComponent<PlayerController>();
    }

    public void SetRingAccelerateDuration(float duration)
    {
        accelerate_Ring_Duration = duration;
    }

    public void SetRingScore(int score)
    {
        score_Ring_Score = score;
    }

    public void SetRingTime(float time)
    {
        time_Ring_Time = time;
    }
}
