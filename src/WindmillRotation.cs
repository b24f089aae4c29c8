/*
 * Each frame turns the object about its local z axis by rotateSpeed times the frame time.
 */
using UnityEngine;

public class WindmillRotation : MonoBehaviour
{
    private Vector3 axis = new Vector3(0f, 0f, 1f);
    //顺时针为正，逆时针为负
    public float rotateSpeed = 1f;

    void Update() {
        transform.RotateAroundLocal(axis, rotateSpeed * Time.deltaTime * 1f);		
    }
}
