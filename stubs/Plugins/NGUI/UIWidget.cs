// NGUI stand-in (2.x API): the widgets. Nothing is drawn; each widget keeps the state it is given.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	[SerializeField] protected Color mColor = new Color( 1f, 1f, 1f, 1f );

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	protected virtual void Awake()
	{
	}
}

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			if ( value != null )
			{
				mText = value;
			}
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] protected string mSpriteName = "";

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	// Would size the sprite to its pixels in the atlas; there is no art to measure.
	public void MakePixelPerfect()
	{
	}
}

public class UITexture : UIWidget
{
	[SerializeField] private Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
