using UnityEngine;

public class ImageLoader : MonoBehaviour {
	
	/// <summary>
	/// path to the fallback image without resolution, ex : texture/splashscreen/TermsOfUse/
	/// </summary>
	public string FallbackPath = string.Empty;
	
	/// <summary>
	/// Force texture width.
	/// </summary>
	public int ForceWidth = 0;

	/// <summary>
	/// _mustUpdate = true while Update() must be executed.
	/// </summary>
	private bool _mustUpdate = true;

	/// <summary>
	/// UITexture component on the game object.
	/// </summary>
	private UITexture _uiTexture = null;

	/// <summary>
	/// Camera
	/// </summary>
	public Camera Camera;
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update() {

		// Stop executing the script
		if( !_mustUpdate) {
			return;
		}
		
		// Don't execute the script next time
		_mustUpdate = false;

		// Retrieve uitexture on the object
		_uiTexture = GetComponent<UITexture>();

		if( _uiTexture == null) {
			return;
		}
		
		// Load the fallback texture
		Texture texture = null;
		
		if( texture == null) {
			// Fallback textures are named by screen width. Example: FallbackPath
			// "texture/splashscreen/TermsOfUse/" on a 960-wide screen loads ".../TermsOfUse/960",
			// then falls back to ".../1136".
			int fallbackWidth	= ForceWidth == 0 ? Screen.width : ForceWidth;
			texture 	= Resources.Load( FallbackPath + fallbackWidth.ToString()) as Texture;
		}
		
		if( texture == null) {
			texture 	= Resources.Load( FallbackPath + "1136") as Texture;
		}
		
		// Set image and resize it
		if( texture != null) {
			_uiTexture.mainTexture 	= texture;
		}

		if( texture == null) {
			return;
		}

		// Compute scale
		float scaleX 		= (float) Screen.width / texture.width;
		float scaleY 		= (float) Screen.height / texture.height;
		// The larger factor is used so the image covers the whole screen, cropping one axis.
		float zoom			= scaleX > scaleY ? scaleX : scaleY;
		float width			= texture.width;
		float height		= texture.height;
		
		// Get camera delimiters
		Vector3 pos1		= Camera.ScreenToWorldPoint(new Vector3( 0 , 0 , 0 ));
		Vector3 pos2		= Camera.ScreenToWorldPoint(new Vector3( zoom * width , zoom * height , 0 ));

		// Reset Scale
		transform.localScale	= Vector3.one;

		// Convert from local space to world space
		pos1					= transform.worldToLocalMatrix.MultiplyPoint(pos1);
		pos2					= transform.worldToLocalMatrix.MultiplyPoint(pos2);

		transform.localScale 	= new Vector3( Mathf.Abs(pos2.x - pos1.x) , Mathf.Abs(pos2.y - pos1.y) , transform.localScale.z );

		// Handle rotation if ratio are different
		bool rotate				= !((texture.width > texture.height) == (Screen.width > Screen.height));

		// Rotate if needed
		if( rotate) {
			transform.rotation	= Quaternion.Euler( 0 , 0 , 90 );

			float xAxis			= transform.localScale.x;
			float yAxis			= transform.localScale.y;
			
			transform.localScale	= new Vector3( yAxis , xAxis , transform.localScale.z);
		}
	}
}
