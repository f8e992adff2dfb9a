// Stand-in for the NGUI plug-in: the UI camera's event system, here its key navigation: the selected object, arrows, submit keys.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// Pressing one of these clicks the selected object: OnPress(true) on key down, OnPress(false) and OnClick on key up.
	public KeyCode submitKey0 = KeyCode.Return;
	public KeyCode submitKey1 = KeyCode.JoystickButton0;

	static GameObject mSelected;
	static GameObject mPressed;
	static int mLastFrame = -1;

	static readonly KeyCode[] arrows = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow };

	// Changing the selection sends OnSelect and OnHover (false to the old object, true to the new one).
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (old != null) Notify(old, "OnHover", false);
			if (value != null) Notify(value, "OnSelect", true);
			if (value != null) Notify(value, "OnHover", true);
		}
	}

	static void Notify(GameObject go, string message, object arg)
	{
		go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	// Several UI cameras in a scene share one selection: the keys are read once a frame.
	void Update()
	{
		if (mLastFrame == Time.frameCount) return;
		mLastFrame = Time.frameCount;

		GameObject sel = mSelected;
		if (sel == null || !sel.activeInHierarchy) return;
		foreach (KeyCode key in arrows)
			if (Input.GetKeyDown(key)) Notify(sel, "OnKey", key);

		if (Input.GetKeyDown(submitKey0) || Input.GetKeyDown(submitKey1)) {
			mPressed = mSelected;
			if (mPressed != null) Notify(mPressed, "OnPress", true);
		}
		if ((Input.GetKeyUp(submitKey0) || Input.GetKeyUp(submitKey1)) && mPressed != null) {
			GameObject pressed = mPressed;
			mPressed = null;
			Notify(pressed, "OnPress", false);
			if (pressed == mSelected) pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
