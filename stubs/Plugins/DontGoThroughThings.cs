// Stand-in for the DontGoThroughThings script: keeps a fast rigidbody from passing through
// colliders between two fixed steps. The engine stand-in moves bodies first and tests overlaps
// after, so each FixedUpdate looks both ways along the body's path (when a step is longer than
// its collider's smallest extent): back over the way it went since the last FixedUpdate, and
// ahead over the way the coming step will take it. On a hit the body is set back so that the
// coming step leaves it just inside what it hit, where that step's overlap test sends the
// collision (and the body stays at it while it keeps heading into it).
using System.Collections.Generic;
using UnityEngine;

public class DontGoThroughThings : MonoBehaviour
{
    // The share of the smallest extent by which the body is left inside what it hit.
    private const float SkinWidth = 0.5f;

    private bool initialized;
    private Vector3 previousPosition;

    /// <summary>Takes the present position as the start of the next step (after the body is placed anew).</summary>
    public void Init()
    {
        previousPosition = transform.position;
        initialized = true;
    }

    private void OnEnable()
    {
        initialized = false;
    }

    private void FixedUpdate()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        Collider own = GetComponent<Collider>();
        if (!initialized || body == null || own == null)
        {
            Init();
            return;
        }
        Vector3 extents = own.bounds.extents;
        float minimumExtent = Mathf.Min(Mathf.Min(extents.x, extents.y), extents.z);
        if (minimumExtent > 0f)
        {
            float partialExtent = minimumExtent * (1f - SkinWidth);
            Vector3 position = transform.position;
            Vector3 hitPoint;
            Vector3 direction;

            // Back: did the body cross something since the last FixedUpdate?
            if (Crossed(previousPosition, position - previousPosition, minimumExtent, out hitPoint, out direction))
            {
                position = hitPoint - direction * partialExtent;
            }

            // Ahead: will the coming step carry it through something?
            Vector3 step = NextStep(body);
            if (Crossed(position, step, minimumExtent, out hitPoint, out direction))
            {
                position = hitPoint - direction * partialExtent - step;
            }
            if (position != transform.position)
            {
                transform.position = position;
            }
        }
        previousPosition = transform.position;
    }

    /// <summary>
    /// The way the physics step about to run will move the body: velocity with this step's gravity
    /// and drag, as the engine stand-in integrates it.
    /// </summary>
    private static Vector3 NextStep(Rigidbody body)
    {
        if (body.isKinematic)
        {
            return Vector3.zero;
        }
        float dt = Time.fixedDeltaTime;
        Vector3 velocity = body.velocity + (body.useGravity ? Physics.gravity : Vector3.zero) * dt;
        velocity = velocity * Mathf.Clamp01(1f - body.drag * dt);
        return velocity * dt;
    }

    /// <summary>Whether a path longer than the smallest extent runs into a collider, and where.</summary>
    private bool Crossed(Vector3 from, Vector3 path, float minimumExtent, out Vector3 hitPoint, out Vector3 direction)
    {
        hitPoint = from;
        direction = Vector3.zero;
        float distance = path.magnitude;
        if (distance <= minimumExtent)
        {
            return false;
        }
        direction = path * (1f / distance);
        float hitDistance;
        if (!Cast(from, direction, distance, out hitDistance))
        {
            return false;
        }
        hitPoint = from + direction * hitDistance;
        return true;
    }

    /// <summary>
    /// A ray on all layers that sees neither this body's own colliders, nor the ones it starts
    /// inside of, nor those of other moving bodies (whose places between steps it cannot know).
    /// </summary>
    private bool Cast(Vector3 origin, Vector3 direction, float distance, out float hitDistance)
    {
        List<Collider> switchedOff = new List<Collider>();
        try
        {
            foreach (Collider c in GetComponentsInChildren<Collider>(true))
            {
                if (c.enabled)
                {
                    c.enabled = false;
                    switchedOff.Add(c);
                }
            }
            RaycastHit hit;
            while (Physics.Raycast(origin, direction, out hit, distance, -1))
            {
                Collider other = hit.hitCollider;
                if (other == null)
                {
                    break;
                }
                Rigidbody otherBody = other.attachedRigidbody;
                if (!other.bounds.Contains(origin) && (otherBody == null || otherBody.isKinematic))
                {
                    hitDistance = hit.distance;
                    return true;
                }
                other.enabled = false;
                switchedOff.Add(other);
            }
            hitDistance = 0f;
            return false;
        }
        finally
        {
            foreach (Collider c in switchedOff)
            {
                c.enabled = true;
            }
        }
    }
}
