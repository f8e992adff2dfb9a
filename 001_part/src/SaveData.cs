/*
 * Serializable save record; a new one starts at stage "0" and sub-stage "0", with -1 in each
 * numeric field except play_level.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SaveData 
{
	public string stageIndex;
	public string subStageName;
	public int hp, sp, slaves, formation, view;
	public int play_level;


	public SaveData() { //新規の場合

		stageIndex = "0";
		subStageName = "0";
		hp = -1;
		sp = -1;
		slaves = -1;
		formation = -1;
		view = -1;
	}


}
