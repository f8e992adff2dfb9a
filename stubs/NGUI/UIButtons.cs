// Stand-in for the NGUI plug-in: button behaviours (UIButtonMessage, UIButtonSound, UIImageButton) answering the UI camera's OnClick/OnPress/OnHover.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	// functionName is sent to target (this object when unset; with includeChildren to every object under it), the button as argument.
	public GameObject target;
	public string functionName = "";
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnPress(bool isPressed) { if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }

	// Clears the click's message, so the button sends nothing more (the game does it once a choice is taken).
	public void ResetOnClick() { functionName = ""; }

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject t = target != null ? target : gameObject;
		if (!includeChildren) { t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver); return; }
		foreach (Transform child in t.GetComponentsInChildren<Transform>())
			child.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonSound : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
	public float pitch = 1f;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Play(); }
	void OnPress(bool isPressed) { if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Play(); }

	public void SetVolume(float v) { volume = v; }

	// Played as a one-shot on this object's audio source (added when there is none).
	void Play()
	{
		if (audioClip == null || volume <= 0f) return;
		AudioSource source = audio != null ? audio : gameObject.AddComponent<AudioSource>();
		source.pitch = pitch;
		source.PlayOneShot(audioClip, volume);
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite = "";
	public string hoverSprite = "";
	public string pressedSprite = "";

	void Awake() { if (target == null) target = GetComponentInChildren<UISprite>(); }

	public void OnHover(bool isOver) { Show(isOver ? hoverSprite : normalSprite); }
	void OnPress(bool pressed) { Show(pressed ? pressedSprite : UICamera.selectedObject == gameObject ? hoverSprite : normalSprite); }
	void Show(string sprite) { if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite; }

	// The game's fade of a button: the sprite's alpha, or the material's when there is no sprite.
	public void setAlpha(float alpha)
	{
		if (target != null) { target.alpha = alpha; return; }
		Renderer r = renderer;
		if (r == null || r.material == null) return;
		Color c = r.material.color;
		c.a = alpha;
		r.material.color = c;
	}
}
