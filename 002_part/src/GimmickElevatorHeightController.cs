/*
 * Moves the target between heights taken from phase points: SetShift advances to the next phase,
 * SetShiftForce jumps to a given one, and while idle away from phase 0 the elevator returns there
 * after resetTime seconds if the current phase allows resets. Movement reuses the base class's
 * points and timer with a tighter 0.01 arrival distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickElevatorHeightController : HeightShiftController
{
	[System.Serializable]
	public class GimmickElevatorPhase
	{
		public GameObject point;
		public bool isTouchMove = true;
		public bool isResetMove = true;
	}

	public List<GimmickElevatorPhase> phases;
	private int phase;

	public float resetTime = 5.0f;

	/// <summary>
	/// If you call this function, the elevator will start elevating.
	/// </summary>
	public void SetShift()
	{
		if( ! isShift && phases[phase].isTouchMove )
		{
			// Cycles through phases, e.g. 0, 1, 2, 0 with three entries; only when nothing is
			// moving and the current phase allows touch movement.
			phase = (phase+1)%phases.Count;

			height = phases[phase].point.transform.position.y;

			SetHeightShift(height);
			
			isShift = true;
			timer = 0.0f;
			PlaySettingSound();
		}
	}

	public void SetShiftForce( int _phase  )
	{
		this.phase = _phase;
		
		height = phases[phase].point.transform.position.y;
		
		SetHeightShift(height);
		
		isShift = true;
		timer = 0.0f;
		PlaySettingSound();
	}

	/// <summary>
	/// int.Parse throws on text that is not an integer.
	/// </summary>
	public void SetShiftForceString( string _phase )
	{
		this.SetShiftForce (int.Parse (_phase));
	}

	void Update()
	{
		if(isShift){
			timer += Time.deltaTime;
			
			// 現在のモデルの位置の値から移動をかける
			target.transform.position = Vector3.Lerp (fromPoint, toPoint, timer * speed);
			
			// 目標地点に着いたとき
			if( Vector3.Distance ( target.transform.position, toPoint ) < 0.01 )
			{
				isShift = false;
				// Zeroing timer on arrival lets the same field start the reset countdown below.
				timer = 0;
				StopSettingSound ();
				/// Moving END !
				if( audio != null && endShiftSound != null)
				{
					audio.clip = endShiftSound;
					audio.loop = endShiftSoundLoop;
					SoundUtility.PlaySoundByCurrentSEVolume(this.audio, endShiftSoundVolume);
				}
			}
		}else{
			if( phase != 0 && phases[phase].isResetMove )
			{
				timer += Time.deltaTime;
				if( timer > resetTime )
				{
					phase = 0;
					
					height = phases[phase].point.transform.position.y;
					
					SetHeightShift(height);
					
					isShift = true;
					timer = 0;
					PlaySettingSound();
				}
			}
		}
	}
}
