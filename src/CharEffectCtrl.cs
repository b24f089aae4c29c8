/*
 * Runs a timed speed-up on the character's visuals. StartSpeedUp sets or extends speedUpDuration,
 * and Update counts speedUpTimer up to it while keeping the camera speed line on. When the timer
 * reaches the duration, Update resets both values and turns the line off. Init clears this state
 * and stores the CameraEffectCtrl, which Update needs before any speed-up starts.
 */
using UnityEngine;



//对角色进行视觉上的效果,必须和CameraEffectCtrl配合工作
public class CharEffectCtrl : MonoBehaviour
{

    ImageEffect_RadialBlur radialBlur;
    CameraEffectCtrl cameraEffect;

    //=====  效果开关   =====
    public bool showSpeedLine;

    public bool speedUp_SpeedUpRing;
    public bool speedUp_CloseToGround;
    public bool speedUp_PlayerSkill;

    public float speedUpDuration;//此变量由不同的角色加速效果来改变
    private float speedUpTimer;

    void Update()
    {
        // Example: with duration 3 and the timer at 1.5, StartSpeedUp(2) makes the duration 5, so
        // the line stays on for 3.5 more seconds.
        if (speedUpDuration != 0 && speedUpTimer < speedUpDuration)
        {
            speedUpTimer += Time.deltaTime;
            cameraEffect.ActiveSpeedLine();
        }
        else
        {
            speedUpDuration = 0;
            speedUpTimer = 0;

            if (cameraEffect)
                cameraEffect.DeactiveSpeedLine();
            
        }
    }


    //====================设置=========================
    public void StartSpeedUp(float duration)
    {
        //当叠加加速时时间叠加
        if (speedUpDuration > 0.01f)//当叠加加速时时间叠加
            speedUpDuration += duration;
        else
            speedUpDuration = duration;
    }
    public void Init(CameraEffectCtrl cameraEffectCtrl)
    {
        speedUp_SpeedUpRing = false;
        speedUp_CloseToGround = false;
        speedUp_PlayerSkill = false;
        speedUpDuration = 0;
        speedUpTimer = 0;

        cameraEffect = cameraEffectCtrl;
    }
}
