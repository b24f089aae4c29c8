/*
 * Race camera whose behaviour in FixedUpdate depends on cameraState. Normal chases the player with
 * banking, acceleration lag, speed-based zoom and optional shake. Death and Parachute orbit a
 * target while avoiding obstacles. Helicopter only looks at the player, and Closeup holds still.
 * Reset must run before use because it fills the averaging buffers, the key rotation, the fade
 * component and the raycast mask that the follow code reads. Closeup queues the finish menu after
 * a delay, and Fade uses the CameraFade overlay to cover a jump to a close-up position.
 */
using UnityEngine;
using System.Collections;
using QuavaVan;

public class FollowTrackingCamera : MonoBehaviour
{
    private Vector3[] m_accelerationHistory;
    private Vector3[] m_angularVelocityHistory;
    public Vector3 m_defaultOffset = new Vector3(-15.0f, 0.0f, 0.0f);
    public Vector3 m_maxBankOffset = new Vector3(0.0f, 30.0f, 0.0f);
    private float m_orbitDistance = 3.5f;
    private float m_rotationSpeed = 3f;
    private Quaternion m_rotationKeyOffset;
    /// <summary>
    /// Set in Reset to every layer except layer 9, so obstacle raycasts ignore that layer.
    /// </summary>
    private int layerMask;

    private Vector3 relCameraPos;
    private float relCameraPosMag;
    private Vector3 newPos;
    private CameraFade cameraFade;
    private bool setOffset;
    private Rigidbody targetRigid;

    public CameraState cameraState;
    public float offset;

    private int m_historyIndex = 0;

    public int m_playerNumber;
    public PlayerController m_player;

    private Vector3 m_averageAcceleration = Vector3.zero;
    private Vector3 m_averageAngularVelocity = Vector3.zero;

    public bool m_Shake;
    private float m_ShakeFactor;
    private float m_ShakeAmount = 1f;

    
    /// <summary>
    /// Size of the ring buffers that average acceleration and angular velocity.
    /// </summary>
    int m_smoothFrames = 80;

    //为爆炸镜头设置参数
    private float cameraCloseupDistance = 3f;
    private float cameraSLowness = 100f;
    private float closeupTime = 2f;

    private float smooth = 1.5f;
    private float nspeed = 1f;
    private Vector3 nrange = new Vector3(0.2f, 0.2f, 0f);




    private void FixedUpdate()
    {
        switch (cameraState)
        {
            case CameraState.Normal:
                CameraFollow();
                break;
            case CameraState.Closeup:
                break;
            case CameraState.Death:
                if (targetRigid == null)
                {
                    // In the Death state the camera follows the first child's pelvis bone
                    // rigidbody, found once and cached.
                    targetRigid = m_player.transform.GetChild(0).Find("Bip001/Bip001 Pelvis").rigidbody;
                }
                CameraFollow(targetRigid.transform);
                break;
            case CameraState.Parachute:
                CameraFollow(m_player.transform);
                break;
            case CameraState.Helicopter:
                transform.LookAt(m_player.transform.position);
                break;
        }
    }

	public void CloseupView()
    {
        StartCoroutine(Closeup());
    }

    IEnumerator Closeup()
    {
        yield return new WaitForSeconds(closeupTime);

        // Pushes the finish menu only when the context stack is empty, so an already open menu is
        // not stacked again.
        if (MSingleton<ContextManager>.Instance.PeekOrNull() == null)
        {
            MSingleton<ContextManager>.Instance.Push(new FinishMenuContex(GameObject.Find("GameSceneManager").GetComponent<GameSceneManager>()));
        }
    }

    IEnumerator Fade(bool isFirstState)
    {
        float original = 0f;
        float target = 1f;
        float speed = 1f;
        float percent = 0;
        float previousTime = Time.realtimeSinceStartup;
        bool changePos = false;

        while (percent <= 1.0f)
        {
            // Progress uses real time, so the fade runs at the same pace while Time.timeScale is
            // slowed. At speed 1 it lasts about one second.
            percent += (Time.realtimeSinceStartup - previousTime) * speed;
            // 4·(p−p²) is 0 at p=0, peaks at 1 when p=0.5 (p=0.25 gives 0.75), and returns to 0 at
            // p=1. The screen therefore darkens and then clears. Past 1 the value turns negative,
            // and Mathf.Lerp clamps the alpha to 0.
            float interpolation = (-Mathf.Pow(percent, 2) + percent) * 4;
            cameraFade.SetFadeTexAlpha(Mathf.Lerp(original, target, interpolation));
            previousTime = Time.realtimeSinceStartup;

            // The camera jumps once, at 40% progress, while the screen is nearly black. In the
            // first state it moves to 3 units on the player's right. Otherwise it moves 3 units
            // behind the player and returns to Normal.
            if (percent >= 0.4f && !changePos)
            {
                if (isFirstState)
                {
                    transform.position = m_player.transform.position + m_player.transform.right * cameraCloseupDistance;
                }
                else
                {
                    transform.position = m_player.transform.position - m_player.transform.forward * cameraCloseupDistance;
                    cameraState = CameraState.Normal;
                }
                changePos = true;
            }
            yield return null;
        }

        yield return new WaitForSeconds(1.0f / cameraSLowness);
    }




    private void CameraFollow()
    {
        // With the default m_maxBankOffset of (0,30,0), only the y term is non-zero: yaw equals
        // −30 × the averaged roll rate.
        Quaternion bankRotation = Quaternion.Euler(new Vector3(((m_averageAngularVelocity.x * m_maxBankOffset.x)), (-m_averageAngularVelocity.z * m_maxBankOffset.y), (-m_averageAngularVelocity.y * m_maxBankOffset.z)));
        
		float speedForwardComponent = 0.5f;
		
        Vector3 bankedForward = bankRotation * (m_player.transform.TransformDirection(Vector3.forward));
        Vector3 travelDirection = m_player.rigidbody.velocity.normalized;
        // The camera looks halfway between the banked facing and the actual travel direction.
        Vector3 look = Vector3.Lerp(bankedForward, travelDirection, speedForwardComponent);

        Quaternion targetRotation = (Quaternion.LookRotation(look) * m_rotationKeyOffset);
        Quaternion smoothedRotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * m_rotationSpeed);
        // Equals −0.5 × the averaged acceleration. The look point lags opposite to acceleration,
        // so the player drifts in frame when speeding up.
        Vector3 accelerationLag = (-m_averageAcceleration * 3.0f) / 6.0f;
        Vector3 lookTarget = ((m_player.transform.position + accelerationLag) + (m_player.transform.up * 0.8f));

        //视角远近
        if (m_player.VerticalInput < 0f)
        {
            // Both branches keep the distance within a minimum of m_orbitDistance (3.5). Negative
            // vertical input pulls the camera out toward 4.5, and any other input eases it back
            // in. At Speed 100 each fixed step changes it by 100 × 0.02 × 0.01 = 0.02.
            offset = Mathf.Clamp(offset + m_player.Speed * Time.fixedDeltaTime * 0.01f, m_orbitDistance, 4.5f);
        }
        else
        {
            offset = Mathf.Clamp(offset - m_player.Speed * Time.fixedDeltaTime * 0.01f, m_orbitDistance, 5.5f);
        }


        Vector3 cameraPosition = lookTarget + (smoothedRotation * new Vector3(0.0f, 0.0f, -offset));

        // We created a base offset from the look target such that the camera is staring form behind it. Take the look rotation and add this offset on.
        Quaternion shakeRotation = Quaternion.identity;


        if (m_Shake)
        {
            // Shake grows with speed (full at 120), with closeness to the ground below 80 height,
            // and with angular speed. At height 0, speed 120 and no spin, the factor is 0.00004 +
            // 80 × 0.00005 = 0.00404 of a blend toward a random rotation.
            float speedFactor = m_player.rigidbody.velocity.magnitude / 120f;
            m_ShakeFactor = 0.00004f;
            m_ShakeFactor += (80 - Mathf.Clamp(m_player.Height, 0, 80)) * 0.00005f;
            m_ShakeFactor += m_player.angularSpeed * 0.0009f;
            shakeRotation = Quaternion.Lerp(Quaternion.identity, Random.rotation, m_ShakeAmount * m_ShakeFactor * speedFactor);
        }

		transform.rotation = smoothedRotation * shakeRotation;
        transform.position = cameraPosition;

        
    }

    private void CameraFollow(Transform player)
    {
        // On the first call after Reset, the current camera-to-target vector is kept as the orbit
        // offset. Its length minus 0.5 becomes the raycast distance.
        if (setOffset)
        {
            relCameraPos = transform.position - player.transform.position;
            relCameraPosMag = relCameraPos.magnitude - 0.5f;
            setOffset = false;
        }

        Vector3 standardPos = player.transform.position + relCameraPos;
        Vector3 aboveTarget = player.transform.position + (Vector3.up * relCameraPosMag);

        // Five candidates go from the normal offset to a point directly above the target at the
        // same distance. The first one with a clear line from the player is chosen. If all are
        // blocked, newPos keeps its previous value.
        Vector3[] checkPoints = new Vector3[] {
            standardPos,
            Vector3.Lerp(standardPos,aboveTarget,0.25f),
            Vector3.Lerp(standardPos,aboveTarget,0.5f),
            Vector3.Lerp(standardPos,aboveTarget,0.75f),
            aboveTarget
        };
        for (int i = 0; i < checkPoints.Length; i++)
        {
            if (ViewingPosCheck(checkPoints[i]))
                break;
        }
        // On death the camera snaps to the chosen point. Parachute mode eases toward it instead.
        if (cameraState == CameraState.Death)
            transform.position = newPos;
        else
            transform.position = Vector3.Lerp(transform.position, newPos, smooth * Time.deltaTime);

        SmoothLookAt(player);
    }

    bool ViewingPosCheck(Vector3 checkPos)
    {
        RaycastHit hit;

        if (Physics.Raycast(m_player.transform.position, checkPos - m_player.transform.position, out hit, relCameraPosMag,layerMask)) return false;

        newPos = checkPos;
        return true;
    }

    void SmoothLookAt(Transform player)
    {
        Vector3 relPlayerPosition = player.position - transform.position;

        Quaternion lookAtRotation = Quaternion.LookRotation(relPlayerPosition, Vector3.up);

        transform.rotation = Quaternion.Lerp(transform.rotation, lookAtRotation, smooth * Time.deltaTime);
    }

    /// <summary>
    /// Unity also invokes a method named Reset when the component is added or reset in the editor.
    /// </summary>
    public void Reset()
    {
        m_rotationKeyOffset = Quaternion.Euler(m_defaultOffset);
        m_accelerationHistory = new Vector3[m_smoothFrames];
        m_angularVelocityHistory = new Vector3[m_smoothFrames];
        for (int i = 0; i < m_smoothFrames; i++)
        {
            m_accelerationHistory[i] = Vector3.zero;
            m_angularVelocityHistory[i] = Vector3.zero;
        }
        for (int i = 0; i < m_smoothFrames; i++)
        {
            m_averageAcceleration = Vector3.zero;
            m_averageAngularVelocity = Vector3.zero;
        }

        m_historyIndex = 0;
        cameraState = CameraState.Normal;
        cameraFade = GetComponent<CameraFade>();
        // Disabling the component stops its OnGUI overlay until it is enabled again.
        cameraFade.enabled = false;

        // Restores normal time flow and the 0.02 s physics step in case a slow-motion effect
        // changed them.
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;
        offset = m_orbitDistance;

        layerMask = 1 << 9;
        layerMask = ~layerMask;

        setOffset = true;
    }

    private void UpdateHistories()
    {
        // A circular buffer of 80 slots. After Reset they start as zeros, so the averages build up
        // over the first 80 calls.
        m_accelerationHistory[m_historyIndex] = m_player.acceleration;
        m_angularVelocityHistory[m_historyIndex] = m_player.angularVelocity;
        m_historyIndex = ((m_historyIndex + 1) % m_smoothFrames);

        //获得重力变化和角速度变化的平均值
        m_averageAcceleration = Vector3.zero;
        m_averageAngularVelocity = Vector3.zero;
        for (int i = 0; i < m_smoothFrames; i++)
        {
            m_averageAcceleration += m_accelerationHistory[i];
            m_averageAngularVelocity += m_angularVelocityHistory[i];
        }
        m_averageAcceleration = (m_averageAcceleration / m_smoothFrames);
        m_averageAngularVelocity = (m_averageAngularVelocity / m_smoothFrames);
    }

    private Vector3 PerlinCameraShake()
    {
        return new Vector3();
    }
}
