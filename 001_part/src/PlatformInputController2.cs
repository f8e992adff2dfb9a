// Platform Input Controller
using System;
using UnityEngine;

[RequireComponent (typeof(PlatformCharacterMotor))]
[Serializable]
public class PlatformInputController2 : MonoBehaviour
{
	/// <summary>
	/// Targets that Update writes input flags into every frame; motor, slave, scene and player come
	/// from this object, while the camera and formation come from named scene objects.
	/// </summary>
	private PlatformCharacterMotor motor;
	private SlaveController slave;
	private PlayerCamera customCamera;
	private SceneController scene;
	private FormationController formation;
	private SpellSlaveMoveController spellSlaveMotor;
	private PlayerController player;
	
	/// <summary>
	/// When true, the NONE state still passes movement, run and camera buttons, but drops every
	/// action button: catch, attack, spell, formation, stay and create slave.
	/// </summary>
	public bool isLimitSceneNoneInput;
	/// <summary>
	/// When true, NONE-state movement and Attack go to spellSlaveMotor instead of the player motor
	/// and the formation; the two methods below set this flag and spellSlaveMotor together.
	/// </summary>
	public bool isSlaveMoveInput;
	
	/// <summary>
	/// ssmc must not be null, because Update dereferences spellSlaveMotor on every NONE-state frame
	/// while the flag is set.
	/// </summary>
	public void  SetSlaveMoveInputMode( SpellSlaveMoveController ssmc )
	{
		isSlaveMoveInput = true;
		spellSlaveMotor = ssmc;
	}

	/// <summary>
	/// After this call, Update no longer touches the spell slave, and movement and actions return
	/// to the player.
	/// </summary>
	public void  UnsetSlaveMoveInputMode()
	{
		isSlaveMoveInput = false;
		spellSlaveMotor = null;
	}

	public void  SetFlagLimitSceneNoneInput ( bool flag )
	{
		isLimitSceneNoneInput = flag;
	}

	/// <summary>
	/// Scene objects named PlayerCamera and FormationRoot must already exist, because
	/// GameObject.Find returns null otherwise and the chained GetComponent call then throws.
	/// </summary>
	public void  Awake ()
	{
		motor = GetComponent( typeof(PlatformCharacterMotor) ) as PlatformCharacterMotor;
		slave = GetComponent( typeof(SlaveController) ) as SlaveController;
		customCamera =  GameObject.Find( "PlayerCamera" ).GetComponent( typeof(PlayerCamera) ) as PlayerCamera;
		scene = GetComponent( typeof(SceneController) ) as SceneController;
		player = GetComponent( typeof(PlayerController) ) as PlayerController;

		formation = GameObject.Find("FormationRoot").GetComponent(typeof(FormationController)) as FormationController;
	}
		
	public void  Update ()
	{
		// Left stick or movement keys, flattened onto the x-z plane so y stays 0.
		Vector3 directionAxis = new Vector3(
			Input.GetAxis("Horizontal"), 
			0, 
			Input.GetAxis("Vertical")
		);
		
		// Second stick; in the NONE state it steers both the camera and the formation.
		Vector3 directionCamera = new Vector3(
		    Input.GetAxis("Horizontal2"), 
		    0, 
		    Input.GetAxis("Vertical2")
		);
	
		// Every flag is cleared before the state branch, so a button seen in an earlier frame or
		// state never carries over; only the branch for the current state sets values again.
		motor.inputMove = new Vector3(0, 0, 0);
		motor.inputRun = 0;
		scene.inputPause = false;
		scene.inputEnter = false;
		scene.inputCancel = false;
		scene.inputSkip = false;
        motor.inputJump = false;
		motor.inputCreateSlave = false;
		motor.inputFireDown2 = false;
		motor.inputCatch = false;
		motor.inputFireUp2 = false;
		motor.inputAttack = false;
		motor.inputFire4 = false;
		motor.systemInputRun = false;

		motor.inputSpell = false;
		
		formation.inputFormation = false;
		formation.inputFormationWait = false;
		formation.inputStay = false;

		slave.inputCreateSlave = false;
		
		customCamera.inputChangeView = false;
		customCamera.inputLookForward = false;
		customCamera.systemInputLookBackward =false;

		SceneStatus sceneStatus = scene.state;
		if( sceneStatus == SceneStatus.NONE )
		{
			scene.inputPause = cInput.GetKeyUp( "Pause" );

			customCamera.inputChangeView = cInput.GetKeyDown( "ChangeView" );
			customCamera.inputLookForward = cInput.GetKeyDown("LookForward");

			//player's move and camera's move, formation's move
			if( !cInput.GetKey( "Formation" ) )
			{
				customCamera.inputVector = directionCamera;
			}
			else
			{
				customCamera.inputVector = Vector3.zero;
			}

			//spellslave move exception
			if( !isSlaveMoveInput )
			{
				motor.inputMove = directionAxis;
			
				formation.inputVector = directionCamera;

				motor.inputRun = cInput.GetKey("Run") ? 1 : 0;

				if( !isLimitSceneNoneInput )
				{
					// Action buttons are ignored while the player is in the isPiyo state, is
					// already casting, or reports that it cannot be controlled.
					if( !player.isPiyo  && !motor.isSpell )
					{
						if( player.isImpossibleControl() == false )
						{
							//catch special action(that's create slave)
							motor.inputCreateSlave = cInput.GetKeyDown("CreateSlave");
							motor.inputFireDown2 = cInput.GetKeyDown("Catch");
							motor.inputCatch = cInput.GetKey("Catch");
							motor.inputFireUp2 = cInput.GetKeyUp("Catch");

							//player's action(That's spell toss and throwing )
							motor.inputAttack = cInput.GetKeyDown("Attack");

							//formation action
							formation.inputFormation = cInput.GetKeyUp("Formation");
							formation.inputFormationWait = cInput.GetKey("Formation");
							formation.inputStay = cInput.GetKeyUp("Stay");

							//throwout player slave
							slave.inputCreateSlave = cInput.GetKeyDown("CreateSlave");

							// The spell fires once when Attack and Stay are both down and one of
							// them went down this frame, so either press order works; the single
							// Stay and Attack actions are then cancelled so they do not fire
							// alongside it.
							if( ( cInput.GetKey( "Attack" ) && cInput.GetKeyDown( "Stay" ) ) || ( cInput.GetKeyDown( "Attack" ) && cInput.GetKey( "Stay" ) ) )
							{
								//spell toss 
								motor.inputSpell = true;

								//same time action
								formation.inputStay = false;
								motor.inputAttack = false;
							}

							//impossible player and slave action same time
							if( motor.inputCatch ||motor.inputFireDown2 || motor.inputFireUp2 )
							{
								motor.inputSpell = false;
								motor.inputAttack = false;
								formation.inputFormation = false;
								formation.inputFormationWait = false;
								formation.inputStay = false;
								motor.inputCreateSlave = false;
								slave.inputCreateSlave = false;
							}	
									
							//impossible slave action before catch action
							if( formation.inputFormation || motor.inputCreateSlave || motor.inputAttack )
							{
								motor.inputCatch = false;
							}
						}
					}
                }
            }
            else
            {       
                // Only movement and Attack reach the spell slave; run, catch and formation input
                // stay cleared.
                spellSlaveMotor.inputMove = directionAxis;
                spellSlaveMotor.inputAttack = cInput.GetKeyDown("Attack");
            }
		}
		else if( sceneStatus == SceneStatus.PAUSE )
		{
			scene.inputPause = cInput.GetKeyUp("Pause");
        }
		else if( sceneStatus == SceneStatus.GAME_EXPLANATION || sceneStatus == SceneStatus.PAUSE_IMAGE  )
		{
			scene.inputPause = cInput.GetKeyUp("Pause");
			scene.inputEnter = cInput.GetKeyUp("Attack");
			scene.inputCancel = cInput.GetKeyUp("Catch") || cInput.GetKeyUp("CreateSlave");
		}
		else if( sceneStatus == SceneStatus.FORMATION_CHANGE )
		{
			// Looked up every frame; if the object or its FormationLogoController is missing, no
			// input is sent this frame.
			GameObject go = GameObject.Find( "FormationChanger" );
			
			if( go != null )
			{
				FormationLogoController flc = go.GetComponent( typeof( FormationLogoController ) ) as FormationLogoController;
				
				if( flc != null )
				{
                    flc.inputCreateSlave = cInput.GetKeyDown("CreateSlave");
				    flc.inputCatch = cInput.GetKey("Catch");
				    flc.inputAttack = cInput.GetKeyDown("Attack");
                    formation.inputFormation = cInput.GetKeyUp("Formation");
                }
			}
		}
		else if( sceneStatus == SceneStatus.STAGE_CLEAR )
		{
            scene.inputEnter = cInput.GetKeyUp("Attack");

			// Enter also comes from pressing Return or holding either Ctrl key; the Ctrl check
			// uses GetKey, so holding the key sets inputEnter on every frame.
			if( Input.GetKeyDown( KeyCode.Return ) ) scene.inputEnter = true;
			if( Input.GetKey( KeyCode.RightControl ) || Input.GetKey( KeyCode.LeftControl ) ) scene.inputEnter = true;
		} 
		else if( sceneStatus == SceneStatus.GAME_OVER )
		{
            scene.inputEnter = cInput.GetKeyUp("Attack");
			
			// The camera is held looking backward for as long as the game-over state lasts.
			customCamera.systemInputLookBackward = true;

			if( Input.GetKeyDown( KeyCode.Return ) ) scene.inputEnter = true;
			if( Input.GetKey( KeyCode.RightControl ) || Input.GetKey( KeyCode.LeftControl ) ) scene.inputEnter = true;
		}
		else if( sceneStatus == SceneStatus.EVENT )
		{
			// No player input is read here; the scene alone decides whether the motor runs.
			if( scene.isSystemInputMove() ) motor.systemInputRun = true;
			customCamera.systemInputLookBackward = scene.isEventLookBackward();
		}
		else if( sceneStatus == SceneStatus.TALK )
		{
            scene.inputEnter = cInput.GetKeyUp("Attack");
            scene.inputSkip = cInput.GetKey("ChangeView");

            if( Input.GetKeyDown( KeyCode.Return ) ) scene.inputEnter = true;
			// In TALK, holding Ctrl skips instead of confirming, and holding ChangeView also
			// skips.
			if( Input.GetKey( KeyCode.RightControl ) || Input.GetKey( KeyCode.LeftControl ) ) scene.inputSkip = true;
			
			customCamera.systemInputLookBackward = scene.isEventLookBackward();
		}
		else if( sceneStatus == SceneStatus.CONFIG || sceneStatus == SceneStatus.WAIT )
		{
			customCamera.systemInputLookBackward = scene.isEventLookBackward();
		}
		
		//when display pause,disable skril
		if( scene.state != SceneStatus.NONE )
		{
			motor.inputCatch = false;
		}
	}

	public void  Main (){}
}
