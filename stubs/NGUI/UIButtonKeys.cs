// Stand-in for the NGUI plug-in: a button's key navigation links (which button the arrows and a click select next).
using UnityEngine;

/// <summary>
/// Moves UICamera's shared selection: a startsSelected button takes it when nothing active holds
/// it, arrow keys follow the matching link, and a click follows selectOnClick.
/// </summary>
public class UIButtonKeys : MonoBehaviour
{
	public bool startsSelected;
	public UIButtonKeys selectOnClick;
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;
	public UIButtonKeys selectOnLeft;
	public UIButtonKeys selectOnRight;

	void OnEnable() { SelectIfNothingIs(); }
	void Start() { SelectIfNothingIs(); }

	void SelectIfNothingIs()
	{
		GameObject sel = UICamera.selectedObject;
		if (startsSelected && (sel == null || !sel.activeInHierarchy)) UICamera.selectedObject = gameObject;
	}

	void OnKey(KeyCode key)
	{
		if (!enabled) return;
		UIButtonKeys next = null;
		switch (key) {
			case KeyCode.UpArrow: next = selectOnUp; break;
			case KeyCode.DownArrow: next = selectOnDown; break;
			case KeyCode.LeftArrow: next = selectOnLeft; break;
			case KeyCode.RightArrow: next = selectOnRight; break;
		}
		if (next != null) UICamera.selectedObject = next.gameObject;
	}

	void OnClick()
	{
		if (enabled && selectOnClick != null) UICamera.selectedObject = selectOnClick.gameObject;
	}

	// Receivers the game sends to change the links at run time.
	public void SetSelectOnUp(UIButtonKeys keys) { selectOnUp = keys; }
	public void SetSelectOnDown(UIButtonKeys keys) { selectOnDown = keys; }
	public void SetSelectOnLeft(UIButtonKeys keys) { selectOnLeft = keys; }
	public void SetSelectOnRight(UIButtonKeys keys) { selectOnRight = keys; }
	public void ResetSelectOnUp() { selectOnUp = null; }
	public void ResetSelectOnDown() { selectOnDown = null; }
	public void ResetSelectOnRight() { selectOnRight = null; }
	public void ResetSelectOnClick() { selectOnClick = null; }
	public void SetDefaultSelectButton() { UICamera.selectedObject = gameObject; }
}
