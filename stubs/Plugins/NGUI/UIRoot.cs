// NGUI stand-in (2.x API): the UI root and stretching. Nothing is drawn, so both only keep their settings.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIStretch : MonoBehaviour
{
	public enum Style
	{
		None,
		Horizontal,
		Vertical,
		Both,
		BasedOnHeight
	}

	public Style style = Style.None;
	public Vector2 relativeSize = new Vector2( 1f, 1f );
}
