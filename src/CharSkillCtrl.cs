/*
 * Lets a speed button trigger the same speed-up that rings use, running speedUp_Skill_Duration
 * seconds on both CharEffectCtrl and PlayerController of this object.
 */
using UnityEngine;

//角色技能管理组件
public class CharSkillCtrl : MonoBehaviour
{

    public float speedUp_Skill_Duration = 2.0f;


    //=========================================

    public void OnSpeedBtnClick()
    {
       SpeedUp(speedUp_Skill_Duration);
    }


    void SpeedUp(float duration)
    {
        var charEffectCtrl = GetComponent<CharEffectCtrl>();
        var playerCtrl = GetComponent<PlayerController>();

        charEffectCtrl.StartSpeedUp(duration);
        playerCtrl.StartSpeedUp(duration);
	}
}
