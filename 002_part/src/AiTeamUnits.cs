/*
 * Serializable pairing of a team number with that team's unit transforms.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AiTeamUnits
{
	public int team;
	public List<Transform> units = new List<Transform>();
}
