/*
 * Base for race participants. It tracks progress through an ordered array of checkpoint transforms
 * and marks the participant finished on touching a trigger tagged "End". Update advances
 * _currentCheckpointIndex once the participant faces the same way as the current checkpoint and
 * has moved past it. DistanceToCheckpoint measures the flat distance to that checkpoint.
 * Subclasses override the virtual hooks and are the only place _checkpoints can be filled.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{

    public bool isEliminated = false;

    protected Transform[] _checkpoints;

    public int _currentCheckpointIndex = 0;

    bool m_reachDestination = false;
    public bool ReachDestination
    {
        get
        {
            return m_reachDestination;
        }
        set
        {
            m_reachDestination = value;
        }
    }

    public string characterName;

    public float timeCost = 0;



    public bool finished = false;
    /// <summary>
    /// Returns 0 while there are no checkpoints. The index is clamped, so after the last checkpoint
    /// is passed (index == Length) it still measures to the final one.
    /// </summary>
    public float DistanceToCheckpoint
    {
        get
        {
            if (_checkpoints == null || _checkpoints.Length == 0)
                return 0f;

            Vector3 localDistance = transform.position;
            // The distance is in the checkpoint's local space with local y dropped, so height
            // along the checkpoint's up axis is ignored and any scale on the checkpoint affects
            // the result.
            localDistance = _checkpoints[Mathf.Clamp(_currentCheckpointIndex, 0, _checkpoints.Length - 1)].InverseTransformPoint(localDistance);
            localDistance.y = 0;
            return Vector3.Magnitude(localDistance);
        }
    }

    public virtual void Update()
    {
        if (_checkpoints != null && _checkpoints.Length > 0 && _currentCheckpointIndex < _checkpoints.Length)
        {
            Vector3 relativePos = _checkpoints[_currentCheckpointIndex].position - transform.position;
           
            // Both tests must hold. A participant moving backwards past a checkpoint has a
            // negative forward dot, so the index does not advance.
            bool isDirectionRight = (Vector3.Dot(transform.forward, _checkpoints[_currentCheckpointIndex].forward) > 0);
            bool isPassedCurrent = (Vector3.Dot(transform.forward, relativePos) < 0);
            if (isDirectionRight && isPassedCurrent)
            {
                _currentCheckpointIndex++;
            }
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag == "End")
        {
            ReachDestination = true;
            OnFinish();
        }
    }

    public virtual void OnFinish()
    {
        finished = true;
    }

    public virtual void OnEliminate()
    {
        isEliminated = true;
    }
}
