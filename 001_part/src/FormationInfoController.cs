/*
 * On wake, keeps only as many formation info panels as the player's level and selects the first;
 * it quits the application when Run is released. Panels at array positions at or above
 * PlayerController.level are destroyed, so level 3 keeps positions 0 to 2, and level 0 keeps none
 * and selects nothing.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FormationInfoController : MonoBehaviour
{
	public GameObject[] formationInfos;

	private bool isActive;

	public FormationInfoController()
	{
		this.isActive = true;
	}

	public virtual void Awake()
	{
		GameObject player;
		PlayerController playerController;
		int i;
		GameObject formationObject;
		player = GameObject.Find("Player");
		playerController = (PlayerController)player.GetComponent("PlayerController");
		i = 0;
		GameObject[] formationInfosArr;
		formationInfosArr = this.formationInfos;
		for (int j = 0; j < formationInfosArr.Length; j++)
		{
            formationObject = formationInfosArr[j];
            if (i >= playerController.level)
            {
                GameObject.Destroy(formationObject);
            }
            else
            {
                if (i == 0)
                {
                    SendMessage("SelectGameObject", formationObject);
                }
            }
            i++;
        }

	}

	public virtual void Update()
	{
		// Clearing isActive makes the quit call happen only once, even if Run is released again
		// before the application closes.
		if (this.isActive && cInput.GetButtonUp("Run"))
		{
			this.isActive = false;
			Application.Quit();
		}
	}

	public virtual void Main()
	{
	}
}
