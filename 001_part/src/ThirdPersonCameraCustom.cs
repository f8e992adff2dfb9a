/*
 * Third-person follow camera for the object it sits on. In each LateUpdate, Apply places
 * cameraTransform behind the target at the current distance and height, facing the target's yaw
 * plus the yaw of the inputOffset object. Look-forward, look-backward and stick-turn requests
 * switch to faster snap smoothing until the angle is within 3 degrees. View-change input cycles
 * paired distance/height presets, and stick input orbits and zooms within the radius of the
 * current preset. Awake measures the CharacterController's bounds for the center and head offsets,
 * then Cut places the camera at once.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ThirdPersonCameraCustom : MonoBehaviour
{
	 
	
	public Transform cameraTransform;
	
	private Transform _target;
	
	public float distance = 11F;
	
	/// <summary>
	/// Presets are paired by index with heightInit; cycling uses the shorter array's length.
	/// </summary>
	public float[] distanceInit = new float[]{11.0F, 3.0F,  -0.6F , 12.0F};
	
	public float height = 3F;
	
	public float[] heightInit = new float[]{3.0F, 0.1F, 0.1F, 12.0F};
	
	public float angularSmoothLag = 0.3F;
	
	public float angularMaxSpeed = 15F;
	
	public float heightSmoothLag = 0.3F;
	
	public float snapSmoothLag = 0.2F;
	
	public float snapMaxSpeed = 720F;
	
	public float clampHeadPositionScreenSpace = 0.75F;
	
	public float lockCameraTimeout = 0.2F;
	
	public GameObject inputOffset;
	
	public float offsetChangeSpeed = 1F;
	
	private int posOffsetIndex;
	
	private bool posSnap;
	
	private float posSnapTimeout = 0.2F;
	
	private float posSnapTime;
	
	private Vector3 headOffset = Vector3.zero;
	
	private Vector3 centerOffset = Vector3.zero;
	
	private float heightVelocity;
	
	private float angleVelocity;
	
	private bool snap;
	
	private bool onOffsetsnap;
	
	private bool backSnap;
	
	private CharacterController controller;
	
	private float targetHeight = 100000.0F;
	
	private object scene;
	
    /// <summary>
    /// Set from outside and polled by each Apply; they only raise snap flags, which clear
    /// themselves when the move finishes.
    /// </summary>
    [HideInInspector]
	public bool inputChangeView;
	
    [HideInInspector]
	public bool inputLookForward;
	
    [HideInInspector]
	public bool systemInputLookBackward;
	
	[HideInInspector]
	public Vector3 inputVector;
	
	public virtual void  Awake (){
		scene = GameObject.Find("Player").GetComponent("SceneController") as SceneController;
		InitPosOffset();
		if (!cameraTransform && Camera.main) {
			cameraTransform = Camera.main.transform;
		}
		if (!cameraTransform) {
			Debug.Log("Please assign a camera to the ThirdPersonCamera script.");
			enabled = false;
		}
		_target = transform;
		// With no CharacterController, controller stays null and Apply returns early every frame.
		if ((bool) _target) {
			controller = (CharacterController)_target.GetComponent(typeof(CharacterController));
		}
		if ((bool) controller) {
			CharacterController targetCharacterController = (CharacterController)_target.collider;
			centerOffset = targetCharacterController.bounds.center - _target.position;
			headOffset = centerOffset;
			headOffset.y = targetCharacterController.bounds.max.y - _target.position.y;
		} else {
			Debug.Log("Please assign a target to the camera that has a CharacterController script attached.");
		}
		// Cut runs one Apply with near-instant smoothing so the first frame does not sweep in from
		// the camera's old pose.
		Cut(_target, centerOffset);
	}
	
	public virtual void  DebugDrawStuff (){
		Debug.DrawLine(_target.position, _target.position + headOffset);
	}
	
	public virtual float AngleDistance ( float a, float b  ){
		// Both angles are wrapped into 0..360 before the plain absolute difference; for example
		// 350 and 10 give 340.
		a = Mathf.Repeat(a, 360);
		b = Mathf.Repeat(b, 360);
		return Mathf.Abs(b - a);
	}
	
	public virtual void  InitPosOffset (){
		initCameraPos(0);
	}
	
	public virtual void  NextPosOffset (){
		// While posSnap is set, the first call advances the preset (for example index 3 with
		// length 4 becomes 0). Later calls only add up time until posSnapTimeout (0.2 s) passes
		// and clear the flag. Holding inputChangeView therefore steps through presets about every
		// 0.2 seconds.
		if (posSnap) {
			if (posSnapTime == 0) {
				posOffsetIndex++;
				int arrayLength = distanceInit.Length > heightInit.Length ? heightInit.Length : distanceInit.Length;
				posOffsetIndex = posOffsetIndex % arrayLength;
				initCameraPos(posOffsetIndex);
			}
			posSnapTime += Time.deltaTime;
			if (posSnapTime < posSnapTimeout) {
				return ;
			}
			posSnapTime = 0;
			posSnap = false;
		}
	}
	
	public virtual void  initCameraPos ( object index  ){
		distance = distanceInit[((int) index)];
		height = heightInit[((int) index)];
	}
	
	public virtual void  Apply ( Transform dummyTarget, Vector3 dummyCenter  ){
		// While the SceneController's isPause property, read by name, is true, the camera is left
		// exactly where it is.
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(scene, "isPause"))) {
			return ;
		}
		
		if (!controller) {
			return ;
		}
		OffsetUpdate();
		Vector3 targetCenter = _target.position + centerOffset;
		Vector3 targetHead = _target.position + headOffset;
		float originalTargetAngle = _target.eulerAngles.y + inputOffset.transform.eulerAngles.y;
		float currentAngle = cameraTransform.eulerAngles.y;
		float targetAngle = originalTargetAngle;
		if (inputChangeView) {
			posSnap = true;
		}
		NextPosOffset();
		if (inputLookForward) {
			snap = true;
		}
		if (systemInputLookBackward) {
			backSnap = true;
		}
		// Snapping ends once the camera yaw is within 3 degrees of the target yaw. A forward snap
		// also resets the stick offset on every frame it runs.
		if (snap || onOffsetsnap) {
			if (AngleDistance(currentAngle, originalTargetAngle) < 3F) {
				snap = false;
				onOffsetsnap = false;
			}
			currentAngle = Mathf.SmoothDampAngle(currentAngle, targetAngle, ref angleVelocity, snapSmoothLag, snapMaxSpeed);
			if (snap) {
				ResetOffset();
			}
		} else if (backSnap) {
			// Aims at the opposite side, for example 270 becomes 90.
			originalTargetAngle = (originalTargetAngle + 180) % 360;
			targetAngle = originalTargetAngle;
			if (AngleDistance(currentAngle, originalTargetAngle) < 3F) {
				backSnap = false;
			}
			currentAngle = Mathf.SmoothDampAngle(currentAngle, targetAngle, ref angleVelocity, snapSmoothLag, snapMaxSpeed);
			ResetOffset();
		} else {
			currentAngle = Mathf.SmoothDampAngle(currentAngle, targetAngle, ref angleVelocity, angularSmoothLag, angularMaxSpeed);
		}
		currentAngle += inputOffset.transform.rotation.y;
		targetHeight = targetCenter.y + height;
		float currentHeight = cameraTransform.position.y;
		// Non-positive distances, such as the -0.6 preset, set the height directly instead of
		// smoothing it.
		if (distance > 0) {
			currentHeight = Mathf.SmoothDamp(currentHeight, targetHeight, ref heightVelocity, heightSmoothLag);
		} else {
			currentHeight = targetHeight;
		}
		Quaternion currentRotation = Quaternion.Euler(0, currentAngle, 0);
		// Starts at the target's center, pushes back along the smoothed yaw by distance, then
		// replaces y with the smoothed height.
		cameraTransform.position = targetCenter;
		cameraTransform.position = cameraTransform.position + currentRotation * Vector3.back * distance;
		Vector3 cameraPosition = cameraTransform.position;
		cameraPosition.y = currentHeight;
		cameraTransform.position = cameraPosition;
		SetUpRotation(targetCenter, targetHead);
	}
	
	public virtual void  LateUpdate (){
		// Runs in LateUpdate so the camera follows the target's position after this frame's Update
		// movement.
		Apply(transform, Vector3.zero);
	}
	
	public virtual void  Cut ( Transform dummyTarget, Vector3 dummyCenter  ){
		// Tightens the lag and raises the maximum snap speed for one forced-snap Apply, then
		// restores the inspector values.
		float oldHeightSmooth = heightSmoothLag;
		float oldSnapMaxSpeed = snapMaxSpeed;
		float oldSnapSmooth = snapSmoothLag;
		snapMaxSpeed = 10000;
		snapSmoothLag = 0.001F;
		heightSmoothLag = 0.001F;
		snap = true;
		Apply(transform, Vector3.zero);
		heightSmoothLag = oldHeightSmooth;
		snapMaxSpeed = oldSnapMaxSpeed;
		snapSmoothLag = oldSnapSmooth;
	}
	
	public virtual void  SetUpRotation ( Vector3 centerPos, Vector3 headPos  ){
		Vector3 cameraPos = cameraTransform.position;
		Vector3 toCenter = centerPos - cameraPos;
		// Yaw comes from the horizontal direction to the center. Pitch comes from looking along
		// forward·distance + down·height, for example 11 and 3 give about 15.3 degrees down.
		Quaternion xzRotation = Quaternion.LookRotation(new Vector3(toCenter.x, 0, toCenter.z));
		Vector3 xzToTopdown = Vector3.forward * distance + Vector3.down * height;
		cameraTransform.rotation = xzRotation * Quaternion.LookRotation(xzToTopdown);
		Ray centerRay = cameraTransform.camera.ViewportPointToRay(new Vector3(0.5F, 0.5F, 1));
		Ray topRay = cameraTransform.camera.ViewportPointToRay(new Vector3(0.5F, clampHeadPositionScreenSpace, 1));
		Vector3 centerRayPos = centerRay.GetPoint(distance);
		Vector3 topRayPos = topRay.GetPoint(distance);
		float centerToTopAngle = Vector3.Angle(centerRay.direction, topRay.direction);
		// Casts rays through the viewport center and through clampHeadPositionScreenSpace (0.75)
		// to get degrees per unit of height at the camera distance. When the target's center falls
		// farther from the center ray than that band allows, the pitch is tilted by the excess.
		float heightToAngle = centerToTopAngle / (centerRayPos.y - topRayPos.y);
		float extraLookAngle = heightToAngle * (centerRayPos.y - centerPos.y);
		if (extraLookAngle >= centerToTopAngle) {
			extraLookAngle -= centerToTopAngle;
			cameraTransform.rotation = cameraTransform.rotation * Quaternion.Euler(-extraLookAngle, 0, 0);
		} else {
			extraLookAngle = 0;
		}
	}
	
	public virtual Vector3 GetCenterOffset (){
		return centerOffset;
	}
	
	public virtual void  OffsetUpdate (){
		// Stick x turns the inputOffset yaw, and stick z moves height in proportion to the preset
		// radius. Height is clamped to heightInit ± heightInit·radius. Distance is then recomputed
		// so distance² + height² stays at the preset radius². For preset 0, radius² = 11² + 3² =
		// 130; height 5 gives distance √105 ≈ 10.25. Heights above the radius give distance 0.
		if (inputVector != Vector3.zero) {
			onOffsetsnap = true;
			float length = distanceInit[posOffsetIndex] * distanceInit[posOffsetIndex] + heightInit[posOffsetIndex] * heightInit[posOffsetIndex];
			float rootLength = Mathf.Sqrt(length);
			inputOffset.transform.Rotate(0, inputVector.x * offsetChangeSpeed * Time.deltaTime, 0);
			height += inputVector.z * offsetChangeSpeed * rootLength * Time.deltaTime;
			if (height > heightInit[posOffsetIndex] + heightInit[posOffsetIndex] * rootLength) {
				height = heightInit[posOffsetIndex] + heightInit[posOffsetIndex] * rootLength;
			} else if (height < heightInit[posOffsetIndex] - heightInit[posOffsetIndex] * rootLength) {
				height = heightInit[posOffsetIndex] - heightInit[posOffsetIndex] * rootLength;
			}
			distance = Mathf.Sqrt(Mathf.Max(0, length - height * height));
		}
	}
	
	public virtual void  ResetOffset (){
		// Clears the offset object's rotation components one at a time, then restores the current
		// preset's distance and height.
		Quaternion offsetRotation = inputOffset.transform.rotation;
		offsetRotation.x = 0;
		inputOffset.transform.rotation = offsetRotation;
		offsetRotation = inputOffset.transform.rotation;
		offsetRotation.y = 0;
		inputOffset.transform.rotation = offsetRotation;
		offsetRotation = inputOffset.transform.rotation;
		offsetRotation.z = 0;
		inputOffset.transform.rotation = offsetRotation;
		initCameraPos(posOffsetIndex);
	}
	
}
