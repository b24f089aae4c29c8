/*
 * A collider whose root is tagged Player and enters this trigger starts a cooldown: canBoost stays
 * false for boostDuration plus five seconds, so entries in that time start nothing.
 */
using UnityEngine;
using System.Collections;

public class AccelerateProp : MonoBehaviour
{
    public float boostDuration = 2f;

    private bool canBoost = true;

    void OnTriggerEnter(Collider other) {
        if (canBoost && other.transform.root.tag == "Player")
        {
            StartCoroutine(DelayBoost(other));
        }
    }

    IEnumerator DelayBoost(Collider other)
    {
        canBoost = false;
        yield return new WaitForSeconds(boostDuration);
        yield return new WaitForSeconds(5f);
        canBoost = true;
    }
}
