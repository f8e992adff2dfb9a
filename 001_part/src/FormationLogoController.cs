/*
 * Shows a ring of formation logos around a centre and lets the player move a rotating selection
 * frame between them, then commits or cancels the choice through the FormationController on
 * "FormationRoot". StartFormationChangeMode reads the current formation, places the logos and aims
 * the frame. Each Update then turns keyboard edges or stick direction into a new index, eases and
 * spins the frame, and checks the decision inputs. Changing selection swaps which explanation and
 * name objects play and sets the controller's pre-formation. The decision sets the final formation
 * and sends "EndFormationChange" to the player.
 */
using System;
using UnityEngine;

[Serializable]
public class FormationLogoController : MonoBehaviour
{
	/// <summary>
	/// Ring order of the logos; an index here is passed straight to FormationController's
	/// SetFormationByIndex and SetPreFormationByIndex, so both must use the same index order.
	/// </summary>
	public FormationLogoInformation[] logoInformation;

	/// <summary>
	/// Index of the logo drawn at the ring centre as "cancel"; a negative value means no slot is
	/// reserved, and the ring is then split among all logos.
	/// </summary>
	public int cancelLogoIndex;
	public GameObject selectingFrame;

	public float LOGO_CIRCLE_RADIUS;
	private int rough_radius_in_pixel;

	public float selectingFrameRotationSpeed;

	private GameObject player;
	private GameObject formationRoot;

	/// <summary>
	/// Index into logoInformation of the logo under the frame; kept in range by ClampStatusIndex
	/// after every input frame.
	/// </summary>
	private int selectingIndex;
	/// <summary>
	/// Point the frame eases toward in UpdateSelectingFrame; only OnChangeSelection moves it, using
	/// the selected logo's ring position.
	/// </summary>
	private Vector3 selectingFrameTargetPosition;
	/// <summary>
	/// Last frame's raw keyboard axes (x horizontal, z vertical), kept so a key moves the selection
	/// once per press rather than every frame it is held.
	/// </summary>
	private Vector3 previousInput;

	public bool enableCancelLogo;

	/// <summary>
	/// These three flags and the controller's inputFormation end the selection in UpdateDecision;
	/// nothing in this class sets them.
	/// </summary>
	public bool inputAttack;
	public bool inputCreateSlave;
	public bool inputCatch;

	/// <summary>
	/// Defaults before Unity applies serialized inspector values; cancelLogoIndex -1 leaves no
	/// cancel slot unless one is set in the scene.
	/// </summary>
	public FormationLogoController()
	{
		selectingFrameTargetPosition = new Vector3(0, 0, 0);
		previousInput = new Vector3(0, 0, 0);
		
		cancelLogoIndex = -1;
		selectingFrameRotationSpeed = 100f;
	}

	void Start()
	{
		formationRoot = GameObject.Find("FormationRoot");
		player = GameObject.Find("Player");
		// Needs formationRoot, so it runs only after the Find above; if the object is missing,
		// nothing is laid out.
		StartFormationChangeMode();
	}

	public void StartFormationChangeMode()
	{
		if(formationRoot != null){
			FormationController controller = formationRoot.GetComponent(typeof(FormationController)) as FormationController;
			// The selection starts on the formation already in use, so opening the menu shows the
			// current choice.
			selectingIndex = controller.GetCurrentFormationIndex();
			InitLogoPositions();
			// Old index -1 tells OnChangeSelection there is no previous logo to stop; this call
			// also sets the frame's ease target and the pre-formation.
			OnChangeSelection(-1,selectingIndex);
		}
	}

	void Update()
	{
		float radius = LOGO_CIRCLE_RADIUS;
		int screen_radius_in_pixel = (int)(Mathf.Ceil(radius));
		float deltatime = Time.deltaTime;
		// While the UPDATE pause state is set, the frame and selection use
		// PauseManager.Instance.deltaRealtime instead of Time.deltaTime.
		if(PauseManager.GetPauseState(PauseManager.PAUSE_TYPE.UPDATE))
			deltatime = PauseManager.Instance.deltaRealtime;
		// Selection runs before the decision, so a confirm input in the same frame commits the
		// index just chosen.
		UpdateSelectingFrame(deltatime);

		UpdateDecision(deltatime);
	}

	/// <summary>
	/// Unit direction from the ring centre for a logo, starting at 12 o'clock and stepping
	/// clockwise; the cancel logo sits at the centre with (0,0). Example with 5 logos and
	/// cancelLogoIndex 2: step is -360/4 = -90 degrees, so index 0 is at 90 degrees (0,1), index 1
	/// at 0 degrees (1,0), index 2 at the centre, index 3 uses slot 2 at -90 degrees (0,-1), and
	/// index 4 uses slot 3 at -180 degrees (-1,0).
	/// </summary>
	public Vector2 CalcDirectionOfIndexedStatus(int index)
	{
		Vector2 direction;
		if(index == cancelLogoIndex) {
			direction = new Vector2(0,0);
		} else {
			// init status logo to 12 o'clock direction
			float statusToCenterRot = Mathf.PI / 2.0f;
			// The cancel logo takes no slot on the ring, so the circle is divided among one fewer
			// logo when a cancel index is set.
			float indexToRotFactor = -360.0f / ((cancelLogoIndex < 0) ? logoInformation.Length : (logoInformation.Length-1)) * Mathf.Deg2Rad;
			// Logos after the cancel index move back one slot so the ring has no gap where the
			// cancel logo would be.
			float indexedLogoRot = indexToRotFactor * (cancelLogoIndex < 0 || index <= cancelLogoIndex ? index : index-1) + statusToCenterRot;
			direction = new Vector2(Mathf.Cos(indexedLogoRot), Mathf.Sin(indexedLogoRot));
		}
		return direction;
	}

	public Vector2 CalcPositionOfIndexedStatus(int index)
	{
		float radius = LOGO_CIRCLE_RADIUS;
		return CalcDirectionOfIndexedStatus(index) * radius;
	}

	/// <summary>
	/// Wraps an index into 0..Length-1 in either direction; with 5 logos, 7 becomes 2 and -1
	/// becomes 4.
	/// </summary>
	public int ClampStatusIndex(int index)
	{
		int length = logoInformation.Length;

		for(; index >= length; index -= length);
		while(index < 0) index += length;
		return index;
	}

	/// <summary>
	/// Places every logo at its ring position and snaps the frame straight onto the selected one
	/// without easing. Only the selected logo's explanation and name objects are left active. Call
	/// it after selectingIndex is set.
	/// </summary>
	public void InitLogoPositions()
	{
		float radius = LOGO_CIRCLE_RADIUS;
		rough_radius_in_pixel = (int)(Mathf.Ceil(radius));
		// init status logo to 12 o'clock direction
		float statusToCenterRot = Mathf.PI / 2.0f;
		float indexToRotFactor = -360.0f / logoInformation.Length * Mathf.Deg2Rad;
		int index = 0;
		foreach(FormationLogoInformation info in logoInformation){
			Vector2 pos = CalcPositionOfIndexedStatus(index);
			// adjust logo position to screen position
			if(info.targetLogo != null)
				info.targetLogo.transform.localPosition = new Vector3(pos.x, pos.y, 1);
			if(selectingIndex == index){
				if(info.explanationObject != null){
					info.explanationObject.SetActiveRecursively(true);
					if(info.formationNameObject != null) info.formationNameObject.SetActiveRecursively(true);
				}
				// The frame jumps here directly; later moves ease toward
				// selectingFrameTargetPosition instead.
				selectingFrame.transform.localPosition = new Vector3(pos.x, pos.y, 1);
			} else {
				if(info.explanationObject != null){
					info.explanationObject.SetActiveRecursively(false);
					if(info.formationNameObject != null) info.formationNameObject.SetActiveRecursively(false);
				}
			}
			index++;
		}
		// Hides the cancel logo's own graphic when cancelling is turned off.
		if(!enableCancelLogo && cancelLogoIndex >= 0)
			logoInformation[cancelLogoIndex].targetLogo.SetActiveRecursively(false);
	}

	/// <summary>
	/// Picks the next index from keyboard or stick input, then spins and eases the frame. Keyboard
	/// input takes priority: when either key axis passes 0.01, the stick is ignored for that frame.
	/// Keys move along each logo's neighbour table, and the stick jumps to the logo whose direction
	/// best matches the stick.
	/// </summary>
	public void UpdateSelectingFrame(float timeDiff)
	{
		int oldStatusIndex = selectingIndex;
		int newStatusIndex = oldStatusIndex;
		// keyからの入力
		float keyHorizontalInput = Input.GetAxisRaw("Horizontal_Keyboard_for_FormationChange");
		float keyVerticalInput = Input.GetAxisRaw("Vertical_Keyboard_for_FormationChange");
		float keyInputThreshold = 0.01f;
		// axisからの入力に関して
		float axisInputThreshold = 0.5f;
		// double action threshold
		float axisDoubleInputThreshold = 0.6f;

		// change selection
		if(Mathf.Abs(keyHorizontalInput) > keyInputThreshold || Mathf.Abs(keyVerticalInput) > keyInputThreshold){
			float eightInputHorizontal = keyHorizontalInput;
			float eightInputVertical = keyVerticalInput;
			bool leftFlag = false;
			bool rightFlag = false;
			bool upFlag = false;
			bool downFlag = false;
			// Fires only on the frame the axis first goes past 0.6, so holding a key moves the
			// selection once; a horizontal and a vertical flag set in the same frame form a
			// diagonal.
			if(eightInputHorizontal > axisDoubleInputThreshold && previousInput.x <= axisDoubleInputThreshold) rightFlag = true;
			else if(eightInputHorizontal < -axisDoubleInputThreshold && previousInput.x >= -axisDoubleInputThreshold) leftFlag = true;

			if(eightInputVertical > axisDoubleInputThreshold && previousInput.z <= axisDoubleInputThreshold) upFlag = true;
			else if(eightInputVertical < -axisDoubleInputThreshold && previousInput.z >= -axisDoubleInputThreshold) downFlag = true;

			int nextSelectingStatus = 99999;
			FormationController controller = formationRoot.GetComponent(typeof(FormationController)) as FormationController;
			FormationLogoInformation currentLogoInfo = logoInformation[selectingIndex];

			// Each direction looks up the current logo's neighbour for that input, and the cancel
			// flag for the same direction, when cancelling is on, sends the selection to the
			// centre instead.
			if(rightFlag){
				if(upFlag){
					newStatusIndex = FormationController.FormationStatusToIndex(currentLogoInfo.nextLogosInfo.rightupInputLogo);
					if(enableCancelLogo && currentLogoInfo.cancelInputInfo.rightUp)
						newStatusIndex = cancelLogoIndex;
				} else if(downFlag){
					newStatusIndex = FormationController.FormationStatusToIndex(currentLogoInfo.nextLogosInfo.rightdownInputLogo);
					if(enableCancelLogo && currentLogoInfo.cancelInputInfo.rightDown)
						newStatusIndex = cancelLogoIndex;
				} else {
					newStatusIndex = FormationController.FormationStatusToIndex(currentLogoInfo.nextLogosInfo.rightInputLogo);
					if(enableCancelLogo && currentLogoInfo.cancelInputInfo.right)
						newStatusIndex = cancelLogoIndex;
				}
			}
			else if(leftFlag){
				if(upFlag){
					newStatusIndex = FormationController.FormationStatusToIndex(currentLogoInfo.nextLogosInfo.leftupInputLogo);
					if(enableCancelLogo && currentLogoInfo.cancelInputInfo.leftUp)
						newStatusIndex = cancelLogoIndex;
				} else if(downFlag){
					newStatusIndex = FormationController.FormationStatusToIndex(currentLogoInfo.nextLogosInfo.leftdownInputLogo);
					if(enableCancelLogo && currentLogoInfo.cancelInputInfo.leftDown)
						newStatusIndex = cancelLogoIndex;
				} else {
					newStatusIndex = FormationController.FormationStatusToIndex(currentLogoInfo.nextLogosInfo.leftInputLogo);
					if(enableCancelLogo && currentLogoInfo.cancelInputInfo.left)
						newStatusIndex = cancelLogoIndex;
				}
			}
			else if(upFlag) {
				newStatusIndex = FormationController.FormationStatusToIndex(currentLogoInfo.nextLogosInfo.upInputLogo);
				if(enableCancelLogo && currentLogoInfo.cancelInputInfo.up)
					newStatusIndex = cancelLogoIndex;
			} else if(downFlag) {
				newStatusIndex = FormationController.FormationStatusToIndex(currentLogoInfo.nextLogosInfo.downInputLogo);
				if(enableCancelLogo && currentLogoInfo.cancelInputInfo.down)
					newStatusIndex = cancelLogoIndex;
			}
		} else { // change selecting frame with axis input
			// axisからの入力
			float axisHorizontalInput = Input.GetAxisRaw("Horizontal");
			float axisVerticalInput = Input.GetAxisRaw("Vertical");
			// Stick choice: the dot product of the stick vector with each logo's unit direction,
			// highest wins. For a stick at (1,0) on the 5-logo ring above, the scores are 0, 1, 0,
			// 0 and -1, so index 1 is chosen. The centre logo scores 0 and wins only when every
			// ring logo scores below zero. The stick is not normalised, but the same vector is
			// used for every logo, so the order matches the angle order.
			if(Mathf.Abs(axisHorizontalInput) > axisInputThreshold || Mathf.Abs(axisVerticalInput) > axisInputThreshold){
				float maxCosThetaOfDirection = -999;
				int maxCosThetaOfIndex = -1;
				for(int index = 0; index < logoInformation.Length; index++){
					Vector2 vec = CalcDirectionOfIndexedStatus(index);
					float currentInputCosTheta = axisHorizontalInput * vec.x + axisVerticalInput * vec.y;
					if(maxCosThetaOfDirection < currentInputCosTheta){
						maxCosThetaOfDirection = currentInputCosTheta;
						maxCosThetaOfIndex = index;
					}
				}
				newStatusIndex = maxCosThetaOfIndex;
			}
		}
		// Written every frame, including stick frames, so a key pressed later is measured against
		// its true previous value.
		previousInput.x = keyHorizontalInput;
		previousInput.z = keyVerticalInput;

		// change frame index (keyから優先して払い出している）
		if(newStatusIndex<0) newStatusIndex = selectingIndex;
		// A negative result, from a neighbour lookup or an unmoved selection, keeps the current
		// index before wrapping.
		newStatusIndex = ClampStatusIndex(newStatusIndex);
		// Must come before the assignment below, so OnChangeSelection still gets the old index to
		// stop its objects.
		if(newStatusIndex != selectingIndex) OnChangeSelection(selectingIndex, newStatusIndex);
		selectingIndex = newStatusIndex;

		// rotation frame
		float newRotZ = selectingFrame.transform.rotation.eulerAngles.z + -selectingFrameRotationSpeed * timeDiff;
		Quaternion currentRot = selectingFrame.transform.rotation;
		Vector3 currentRotVect = currentRot.eulerAngles;
		currentRotVect.z = newRotZ;
		currentRot.eulerAngles = currentRotVect;
		selectingFrame.transform.rotation = currentRot;

		// ease position
		float newPosX = selectingFrame.transform.localPosition.x + (selectingFrameTargetPosition.x - selectingFrame.transform.localPosition.x) * 20 * timeDiff;
		Vector3 currentPos = selectingFrame.transform.localPosition;
		currentPos.x = newPosX;
		selectingFrame.transform.localPosition = currentPos;
		float newPosY = selectingFrame.transform.localPosition.y + (selectingFrameTargetPosition.y - selectingFrame.transform.localPosition.y) * 20 * timeDiff;
		currentPos = selectingFrame.transform.localPosition;
		currentPos.y = newPosY;
		selectingFrame.transform.localPosition = currentPos;
	}

	/// <summary>
	/// Aims the frame at the new logo, stops the old logo's explanation and name with Play(false)
	/// and Reset, and activates and plays the new ones. An oldindex below zero skips the stop step.
	/// It ends by setting the pre-formation: the real index, or the current formation when the
	/// cancel logo is chosen.
	/// </summary>
	public void OnChangeSelection(int oldindex, int newindex)
	{
		Vector2 currentPos = CalcPositionOfIndexedStatus(newindex);
		selectingFrameTargetPosition.x = currentPos.x;
		selectingFrameTargetPosition.y = currentPos.y;

		GameObject oldExp = oldindex < 0 ? null : logoInformation[oldindex].explanationObject;
		GameObject newExp = logoInformation[newindex].explanationObject;
		GameObject oldExpName = oldindex < 0 ? null : logoInformation[oldindex].formationNameObject;
		GameObject newExpName = logoInformation[newindex].formationNameObject;
		if(oldExp != null){
			oldExp.SendMessage("Play", false, SendMessageOptions.DontRequireReceiver);
			oldExp.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		}
		if(newExp != null){
			newExp.SetActiveRecursively(true);
			newExp.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
			newExp.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		}
		if(oldExpName != null){
			oldExpName.SendMessage("Play", false, SendMessageOptions.DontRequireReceiver);
			oldExpName.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		}
		if(newExpName != null){
			newExpName.SetActiveRecursively(true);
			newExpName.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
			newExpName.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		}

		FormationController formationController = formationRoot.GetComponent(typeof(FormationController)) as FormationController;
		formationController.SetPreFormationByIndex((newindex == cancelLogoIndex) ? formationController.GetCurrentFormationIndex() : newindex);
	}

	/// <summary>
	/// Any of the four inputs ends formation change mode. Formation input, catch, or a selection on
	/// the cancel logo keep the current formation. Otherwise, create-slave or attack commits the
	/// selected index.
	/// </summary>
	public void UpdateDecision(float timeDiff)
	{
		FormationController controller = formationRoot.GetComponent(typeof(FormationController)) as FormationController;
		if(controller.inputFormation || inputCreateSlave || inputCatch || inputAttack){
			if(controller.inputFormation || inputCatch  || selectingIndex == cancelLogoIndex){
				controller.SetFormationByIndex(controller.GetCurrentFormationIndex());
			} else {
				controller.SetFormationByIndex(selectingIndex);
			}
			player.SendMessage("EndFormationChange");
		}
	}

	public void Main()
	{
	}
}

/// <summary>
/// Inspector data for one logo: its formation status, its display objects, the neighbour to move to
/// for each key direction, and which directions jump to the cancel logo.
/// </summary>
[Serializable]
public class FormationLogoInformation {
	public FormationStatus status;

	public GameObject targetLogo;
	public GameObject explanationObject;
	public GameObject formationNameObject;
		
	public NextLogosByInput nextLogosInfo;
	public InputsForCancelLogo cancelInputInfo;

	public FormationLogoInformation() {}
	/// <summary>
	/// Neighbour for each of eight key directions, given as a FormationStatus and turned into an
	/// index by FormationController.FormationStatusToIndex; every entry defaults to NONE.
	/// </summary>
	[Serializable]
		public class NextLogosByInput {
		public FormationStatus leftInputLogo;
		public FormationStatus rightInputLogo;
		public FormationStatus upInputLogo;
		public FormationStatus downInputLogo;
		public FormationStatus leftupInputLogo;
		public FormationStatus leftdownInputLogo;
		public FormationStatus rightupInputLogo;
		public FormationStatus rightdownInputLogo;

		public NextLogosByInput()
		{
			leftInputLogo = FormationStatus.NONE;
			rightInputLogo = FormationStatus.NONE;
			upInputLogo = FormationStatus.NONE;
			downInputLogo = FormationStatus.NONE;
			leftupInputLogo = FormationStatus.NONE;
			leftdownInputLogo = FormationStatus.NONE;
			rightupInputLogo = FormationStatus.NONE;
			rightdownInputLogo = FormationStatus.NONE;
		}
	}
	
	/// <summary>
	/// Key directions that jump from this logo to the cancel logo; they are read only while
	/// enableCancelLogo is set.
	/// </summary>
	[Serializable]
		public class InputsForCancelLogo {
		public bool left;
		public bool leftUp;
		public bool leftDown;
		public bool right;
		public bool rightUp;
		public bool rightDown;
		public bool up;
		public bool down;
	}
	}
