/*
 * Component whose Start and Update are empty; it has no behavior.
 */
using UnityEngine;
using System;

[Serializable]
public class StageStatusController : MonoBehaviour {
    public virtual void Start() {
    }

    public virtual void Update() {
    }
}
