/*
 * Lays out a five-piece frame: a center sprite plus left, right, up and down side sprites scaled
 * and placed around it. The layout uses the configured widths, heights and a Pivot that decides
 * where the local origin falls. SetSize stores the dimensions, then computes the center position
 * from the pivot and derives every side's scale and position from it. Start applies the inspector
 * values once; SetSizeOnlyCenter and CalcTopLeftLocalPosition reuse the same layout math.
 */
using UnityEngine;

[System.Serializable]
public class SpriteScallingController : MonoBehaviour
{
	 
	
	public GameObject centerSprite;
	
	public GameObject leftSprite;
	
	public GameObject rightSprite;
	
	public GameObject upSprite;
	
	public GameObject downSprite;
	
	public float leftRightSideWidth = 1F;
	
	public float upDownSideHeight = 1F;
	
	public float centerWidth = 1F;
	
	public float centerHeight = 1F;
	
	public Pivot pivot = Pivot.CENTER;
	
	public virtual void  Start (){
		SetSize(centerWidth, centerHeight, leftRightSideWidth, upDownSideHeight);
	}
	
	public virtual void  Update (){
	}
	
	/// <summary>
	/// True only when all five sprites are assigned; SetSize checks this first and, if it fails,
	/// returns without even storing the new sizes.
	/// </summary>
	private bool  validSprite (){
		 bool validSprite = true;
		validSprite = centerSprite != null;
		if (validSprite) {
			validSprite = leftSprite != null;
		}
		if (validSprite) {
			validSprite = rightSprite != null;
		}
		if (validSprite) {
			validSprite = upSprite != null;
		}
		if (validSprite) {
			validSprite = downSprite != null;
		}
		return validSprite;
	}
	
	public virtual void  SetVisibility ( bool visible  ){
			centerSprite.active = visible;
			leftSprite.active = visible;
			rightSprite.active = visible;
			upSprite.active = visible;
			downSprite.active = visible;
	}
	
	/// <summary>
	/// Moves the center so the chosen corner of the whole frame sits at the local origin. For
	/// example, TOP_LEFT with sides 1 and center 4×2 gives (1+2, -1-1) = (3, -2), so the frame
	/// spans x 0..6 and y 0..-4. CENTER and unknown values leave the center at the origin.
	/// </summary>
	private Vector3  calcCenterLocalPosition (){
		Vector3 centerLocalPosition = new Vector3(0, 0, 0);
		switch (pivot) {
		case Pivot.CENTER:
			break;
		case Pivot.TOP_LEFT:
			centerLocalPosition.x = leftRightSideWidth + centerWidth / 2;
			centerLocalPosition.y = -upDownSideHeight - centerHeight / 2;
			break;
		case Pivot.TOP_RIGHT:
			centerLocalPosition.x = -leftRightSideWidth - centerWidth / 2;
			centerLocalPosition.y = -upDownSideHeight - centerHeight / 2;
			break;
		case Pivot.BOTTOM_LEFT:
			centerLocalPosition.x = leftRightSideWidth + centerWidth / 2;
			centerLocalPosition.y = upDownSideHeight + centerHeight / 2;
			break;
		case Pivot.BOTTOM_RIGHT:
			centerLocalPosition.x = -leftRightSideWidth - centerWidth / 2;
			centerLocalPosition.y = upDownSideHeight + centerHeight / 2;
			break;
		default:
			break;
		}
		return centerLocalPosition;
	}
	
	/// <summary>
	/// Returns the center of the top-left corner cell: the left sprite's x and the up sprite's y.
	/// With the TOP_LEFT example that is (3-2-0.5, -2+1+0.5) = (0.5, -0.5).
	/// </summary>
	public virtual Vector3  CalcTopLeftLocalPosition (){
		Vector3 centerLocalPosition = calcCenterLocalPosition();
		return new Vector3(centerLocalPosition.x - centerWidth / 2 - leftRightSideWidth / 2, centerLocalPosition.y + centerHeight / 2 + upDownSideHeight / 2, 0);
	}
	
	public virtual void  SetSizeOnlyCenter ( float _centerWidth, float _centerHeight  ){
			SetSize(_centerWidth, _centerHeight, leftRightSideWidth, upDownSideHeight);
	}
	
	public virtual void  SetSize ( float _centerWidth, float _centerHeight, float _leftRightSideWidth, float _upDownSideHeight  ){
		if (!validSprite()) {
			return ;
		}
		leftRightSideWidth = _leftRightSideWidth;
		upDownSideHeight = _upDownSideHeight;
		centerWidth = _centerWidth;
		centerHeight = _centerHeight;
		Vector3 centerLocalPosition = calcCenterLocalPosition();
		centerSprite.transform.localScale = new Vector3(centerWidth, centerHeight, centerSprite.transform.localScale.z);
		centerSprite.transform.localPosition = centerLocalPosition;
		// Side columns are centerHeight + 2·upDownSideHeight tall, for example 2 + 2 = 4, so they
		// cover the corner cells; the up and down rows are widened the same way, so each corner is
		// covered by two sprites.
		leftSprite.transform.localScale = new Vector3(leftRightSideWidth, centerHeight + 2 * upDownSideHeight, leftSprite.transform.localScale.z);
		// Each side sprite keeps its own local z offset, added to the center's z, so the layering
		// set in the scene is preserved.
		leftSprite.transform.localPosition = new Vector3(centerLocalPosition.x - centerWidth / 2 - leftRightSideWidth / 2, centerLocalPosition.y, centerLocalPosition.z + leftSprite.transform.localPosition.z);
		// The right side reuses the left side's scale and mirrors its x offset around the center.
		this.rightSprite.transform.localScale = leftSprite.transform.localScale;
		this.rightSprite.transform.localPosition = new Vector3(centerLocalPosition.x + centerWidth / 2 + leftRightSideWidth / 2, centerLocalPosition.y, centerLocalPosition.z + this.rightSprite.transform.localPosition.z);
		upSprite.transform.localScale = new Vector3(centerWidth + 2 * leftRightSideWidth, upDownSideHeight, upSprite.transform.localScale.z);
		upSprite.transform.localPosition = new Vector3(centerLocalPosition.x, centerLocalPosition.y + centerHeight / 2 + upDownSideHeight / 2, centerLocalPosition.z + upSprite.transform.localPosition.z);
		this.downSprite.transform.localScale = upSprite.transform.localScale;
		this.downSprite.transform.localPosition = new Vector3(centerLocalPosition.x, centerLocalPosition.y - centerHeight / 2 - upDownSideHeight / 2, centerLocalPosition.z + this.downSprite.transform.localPosition.z);
	}
	
}
