using UnityEngine;

// Marks a trigger as a waypoint: a Navmeshtarget entering it records its transform.
public class Waypoint : MonoBehaviour {
}
