/*
 * Keeps a per-team registry of unit transforms. AddUnit and RemoveUnit maintain it, and
 * GetEnemyRandom and GetTeamUnits query it. Start and InitPlayerPos poll every 0.1 s until the
 * object named initPosObjName exists. Then they run its gimmick deletion, move the player to that
 * spot, reset the camera and scatter team 1 "Slave(Clone)" units around it. It also keeps a list
 * of destroy-object creators to deactivate together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitlistManager : MonoBehaviour {	
	public List<AiTeamUnits> teamUnits = new List<AiTeamUnits>();
	public List<GameObject> destoryObjectCreators = new List<GameObject>();
	public string initPosObjName =  "StartPoint1";

	private float RUNDOM_RADIUS = 5;
	private float AWAKE_OFFSET_HEIGHT = 3;

	public void SetInitPosObjName(string posObjName) {
		this.initPosObjName = posObjName;
	}

	void Awake()
	{
		// Replaces any inspector-set list, so units enter only through AddUnit.
		teamUnits = new List<AiTeamUnits>();
	}

	// Use this for initialization
	IEnumerator Start () {
		
		while(true)
		{
			GameObject go = GameObject.Find(initPosObjName);
			if (go != null) {
				//GimmickDelete
				StartGimmickDeleteController gim = go.GetComponent ("StartGimmickDeleteController") as StartGimmickDeleteController;
				if (gim != null) {
					gim.GimmickDelete ();
				}

				GameObject player = GameObject.Find ("Player");
				player.transform.position = go.transform.position;
				player.transform.rotation = go.transform.rotation;

				GameObject playerCamera = GameObject.Find ("PlayerCamera");				
				playerCamera.SendMessage ("ResetView", SendMessageOptions.DontRequireReceiver);
			
				for(int i = 0; i<teamUnits.Count;i++){
					if(teamUnits[i].team == 1){
						for(int j = 0; j<teamUnits[i].units.Count;j++){
							if(teamUnits[i].units[j] != null && teamUnits[i].units[j].name == "Slave(Clone)"){
								teamUnits[i].units[j].rigidbody.velocity = Vector3.zero;
								// Scatters slaves within ±5 on x and z and 3 units above the start
								// point, after zeroing their velocity.
								teamUnits[i].units[j].position = new Vector3(go.transform.position.x + Random.Range(-RUNDOM_RADIUS,RUNDOM_RADIUS),go.transform.position.y + AWAKE_OFFSET_HEIGHT,go.transform.position.z + Random.Range(-RUNDOM_RADIUS,RUNDOM_RADIUS));
							}
						}
						// The exit sits inside the team 1 branch, so the loop ends only once a
						// team 1 list exists; until then the player is placed again every 0.1 s.
						yield break;
					}
				}
			}
			yield return new WaitForSeconds(0.1f); 	
		}
	}

	/// <summary>
	///指定地点に復帰
	/// </summary>
	public IEnumerator InitPlayerPos()
	{
		
		while(true)
		{
			GameObject go = GameObject.Find(initPosObjName);
			if (go != null) {
				//GimmickDelete
				StartGimmickDeleteController gim = go.GetComponent ("StartGimmickDeleteController") as StartGimmickDeleteController;
				if (gim != null) {
					gim.GimmickDelete ();
				}

				GameObject player = GameObject.Find ("Player");
				player.transform.position = go.transform.position;
				player.transform.rotation = go.transform.rotation;

				GameObject playerCamera = GameObject.Find ("PlayerCamera");				
				playerCamera.SendMessage ("ResetView", SendMessageOptions.DontRequireReceiver);
			
				for(int i = 0; i<teamUnits.Count;i++){
					if(teamUnits[i].team == 1){
						for(int j = 0; j<teamUnits[i].units.Count;j++){
							if(teamUnits[i].units[j] != null && teamUnits[i].units[j].name == "Slave(Clone)"){
								// Unlike Start, this also reactivates each slave before moving it.
								teamUnits[i].units[j].SendMessage("SetPersonalActive", true);
								teamUnits[i].units[j].rigidbody.velocity = Vector3.zero;
								teamUnits[i].units[j].position = new Vector3(go.transform.position.x + Random.Range(-RUNDOM_RADIUS,RUNDOM_RADIUS),go.transform.position.y + AWAKE_OFFSET_HEIGHT,go.transform.position.z + Random.Range(-RUNDOM_RADIUS,RUNDOM_RADIUS));
							}
						}
						yield break;
					}
				}
			}
			yield return new WaitForSeconds(0.1f); 	
		}
	}

	private void UnitsClean(){
		//Cleaning
		for(int i = 0;i < teamUnits.Count;i++){
			for(int j = 0;j < (teamUnits[i].units.Count);j++){				
				if(teamUnits[i].units[j] == null){				
					teamUnits[i].units.RemoveAt (j);
					// Steps back so the element shifted into this slot is checked too.
					j--;
				}
			}
		}
	}

	public void AddDestroyObjectCreator (GameObject unit)
	{
		destoryObjectCreators.Add (unit);
	}

	public void RemoveDestroyObjectCreator ()
	{
		// Entries are not removed; each creator still alive gets DeActivate.
		for(int i = 0; i < destoryObjectCreators.Count; i++)
		{
			if(destoryObjectCreators [i] != null)
			{
				DestroyObjectCreateController dc = destoryObjectCreators [i].GetComponent ("DestroyObjectCreateController") as DestroyObjectCreateController;
				dc.DeActivate (); 
			}
		}
	}

	public void AddUnit(Transform unit){
		team t = unit.GetComponent("team") as team; 

		// Destroyed units are pruned first. Duplicates are not checked, so adding a transform
		// twice stores it twice.
		UnitsClean();
	
		for(int i = 0; i < teamUnits.Count;i++){
			if(teamUnits[i].team == t.teamnumber){
				teamUnits[i].units.Add(unit);
				return;
			}
		}
		
		AiTeamUnits teamunit = new AiTeamUnits();
		teamunit.team = t.teamnumber;
		teamunit.units.Add(unit);
		teamUnits.Add (teamunit);
	}	
	
	public void RemoveUnit(Transform unit){
		team t = unit.GetComponent("team") as team;

		for(int i = 0; i < teamUnits.Count;i++){
			if(teamUnits[i].team == t.teamnumber){
				// List.Remove drops only the first matching entry.
				teamUnits[i].units.Remove(unit);
			}
		}
	}
	
	public Transform GetEnemyRandom(int teamnumber){	

		for(int i = 0;i < teamUnits.Count;i++){
			if(teamUnits[i].team != teamnumber){
				for(int j = 0;j < (teamUnits[i].units.Count);j++){
					// Makes as many random draws with replacement as the team has units, and
					// returns the first unit that is live, targetable, active and within 40 of the
					// player when it has a distance controller. So it can return null even when a
					// valid unit exists.
					int r = Random.Range(0, teamUnits[i].units.Count);
					if(teamUnits[i].units.Count > r){
						if(teamUnits[i].units[r] == null){
							continue;
						}

						AiActiveDistController act = teamUnits[i].units[r].GetComponent("AiActiveDistController") as AiActiveDistController;
						if(act != null){
							if(act.GetPlayerDistance() > 40){
								continue;
							}
						}
						health h = teamUnits[i].units[r].GetComponent("health") as health;
						if(h.isTarget && h.gameObject.active){
							return teamUnits[i].units[r];
						}
					}
				}
			}
		}
		return null;
	}
	
	public Transform[] GetTeamUnits(int teamnumber){	
		for(int i = 0;i < teamUnits.Count;i++){
			if(teamUnits[i].team == teamnumber){
				// Returns a copy of the first matching team's list, or null when no team matches.
				return teamUnits[i].units.ToArray();
			}
		}
		return null;
	}

	public void ResetSlaveTarget()
	{		
		for(int i = 0;i < teamUnits.Count;i++){
			if(teamUnits[i].team == 1){
				for(int j = 0;j < (teamUnits[i].units.Count);j++){				
					if(teamUnits [i].units [j] != null && teamUnits [i].units [j].name == "Slave(Clone)") { 
						AI ai = teamUnits [i].units [j].GetComponent ("AI") as AI;
						ai.ResetSlaveTarget ();
					}
				}
			}
		}
	}
}
