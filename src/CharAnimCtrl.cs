/*
 * Drives a role animator on the first child by easing "horizontal" and "vertical" toward the
 * requested input. It also writes "Direction" from their magnitudes.
 */
using UnityEngine;

public class CharAnimCtrl : MonoBehaviour {
    RoleAnim_GameController role;

    //位姿的插值
    float lerpSpeed = 0.1f;

    public void SetPoseVariable(float horizontal, float vertical)
    {
        if (role == null)
        {
            role = transform.GetChild(0).GetComponent<RoleAnim_GameController>();
        }

        // Each call moves 10% of the way. From 0 toward 1 the stored value becomes 0.1, then 0.19,
        // so the pose eases in over many calls.
        if (horizontal != role.GetFloat("horizontal"))
        {
            horizontal = Mathf.Lerp(role.GetFloat("horizontal"), horizontal, lerpSpeed);
        }
        if (vertical != role.GetFloat("vertical"))
        {
            vertical = Mathf.Lerp(role.GetFloat("vertical"), vertical, lerpSpeed);
        }

        // Positive when vertical input dominates. For example, vertical 0.8 and horizontal 0.3
        // give 0.5.
        float direction = Mathf.Abs(vertical) - Mathf.Abs(horizontal);
        role.SetFloat("Direction", direction);
        role.SetFloat("horizontal", horizontal);
        role.SetFloat("vertical", vertical);
    }

    public void OpenParachute()
    {
        // Uses the role cached by SetPoseVariable, so at least one pose update must come before
        // this call.
        role.Transition_MainSM_OpenParachuteState();
    }
}
