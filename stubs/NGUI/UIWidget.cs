// Stand-in for the NGUI plug-in: its widgets (UIWidget, UISprite) and UIAnchor, state only: nothing is drawn or placed.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UIAnchor : MonoBehaviour { }
