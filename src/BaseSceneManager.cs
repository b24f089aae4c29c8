/*
 * Empty virtual enter, pause, resume and exit hooks for subclasses to override.
 */
using UnityEngine;

public class BaseSceneManager : MonoBehaviour
{
    public virtual void OnEnter()
    {

    }

    public virtual void OnPause()
    {

    }

    public virtual void OnResume()
    {

    }

    public virtual void OnExit()
    {

    }
}
