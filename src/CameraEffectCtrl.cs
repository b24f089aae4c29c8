/*
 * Attaches camera-space particle prefabs, loaded from Resources, under the camera's first child
 * transform: one speed-line effect and one terrain-themed spark. Each generator resolves the spawn
 * point lazily, which needs at least one child. It instantiates only when its slot is empty, then
 * zeroes the local position and rotation so the effect sits on the spawn point.
 */
using UnityEngine;

public class CameraEffectCtrl : MonoBehaviour {

    public GameObject speedLine;
    public GameObject spark;

    private Transform effectSpawnPoint;

    public void ActiveSpeedLine()
    {
        if( effectSpawnPoint == null )
        {
            effectSpawnPoint = transform.GetChild(0);
        }
        
        if( speedLine == null )
        {
            speedLine = Instantiate(Resources.Load("Effects/CameraEffects/SpeedLine")) as GameObject;
            speedLine.transform.parent = effectSpawnPoint;
            speedLine.transform.localPosition = Vector3.zero;
            speedLine.transform.localRotation = Quaternion.identity;
        }
    }

    public void DeactiveSpeedLine()
    {
        if( speedLine != null )
        {
            DestroyImmediate(speedLine);
            speedLine = null;
        }
    }

    public void DestoryAllEffect()
    {
        // Destroy is deferred to the end of the frame. Unity's null check then reports these
        // fields as null, so later Active or Generate calls create fresh effects.
        if (speedLine != null)
            Destroy(speedLine.gameObject);

        if( spark != null )
            Destroy(spark);
    }

    public void GenerateVolcanoSpark()
    {
        if( effectSpawnPoint == null )
        {
            effectSpawnPoint = transform.GetChild(0);
        }
        
        // The three spark variants share this one field. While any spark exists, asking for
        // another variant does nothing until DestoryAllEffect removes it.
        if( spark == null )
        {
            spark = Instantiate(Resources.Load("Effects/CameraEffects/Volcano_Spark")) as GameObject;
            spark.transform.parent = effectSpawnPoint;
            spark.transform.localPosition = Vector3.zero;
            spark.transform.localRotation = Quaternion.identity;
        }
    }

    public void GenerateGreenSpark()
    {
        if (effectSpawnPoint == null)
        {
            effectSpawnPoint = transform.GetChild(0);
        }

        if (spark == null)
        {
            spark = Instantiate(Resources.Load("Effects/CameraEffects/Green_Spark")) as GameObject;
            spark.transform.parent = effectSpawnPoint;
            spark.transform.localPosition = Vector3.zero;
            spark.transform.localRotation = Quaternion.identity;
        }
    }


    public void GenerateSnowSpark()
    {
        if (effectSpawnPoint == null)
        {
            effectSpawnPoint = transform.GetChild(0);
        }

        if (spark == null)
        {
            spark = Instantiate(Resources.Load("Effects/CameraEffects/Snow_Spark")) as GameObject;
            spark.transform.parent = effectSpawnPoint;
            spark.transform.localPosition = Vector3.zero;
            spark.transform.localRotation = Quaternion.identity;
        }
    }
}
