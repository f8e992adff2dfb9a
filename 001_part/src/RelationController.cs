/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;
using System;
 
[System.Serializable]
public class RelationController : MonoBehaviour {

}
