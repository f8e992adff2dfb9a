/*
 * Spawns one of two prefabs when the scene starts, choosing by TitleMenuController.IsTrialVersion.
 * Each is created with a plain Instantiate, so it keeps the prefab's own position and rotation,
 * and an empty slot means nothing is spawned for that edition.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class ObjectInstantiaterByTrialVersionCondition : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject objectForTrialVersion;

    public UnityEngine.GameObject objectForNormalVersion;

    public ObjectInstantiaterByTrialVersionCondition()
    {
    }

    public virtual void Start()
    {
        if ((bool)TitleMenuController.IsTrialVersion)
        {
            if ((UnityEngine.Object)this.objectForTrialVersion != (UnityEngine.Object)null)
            {
                UnityEngine.Object.Instantiate((UnityEngine.Object)this.objectForTrialVersion);
            }
        }
        else if ((UnityEngine.Object)this.objectForNormalVersion != (UnityEngine.Object)null)
        {
            UnityEngine.Object.Instantiate((UnityEngine.Object)this.objectForNormalVersion);
        }
        return;
    }
}
