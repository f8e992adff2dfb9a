/*
 * Holds the team number compared by projectiles to choose whom they damage.
 */
using UnityEngine;

public class team : MonoBehaviour {
	public int teamnumber;
}
