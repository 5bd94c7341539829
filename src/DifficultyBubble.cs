/*
 * Raises Clicked with itself when clicked, and does nothing when nobody has subscribed.
 */
using UnityEngine;

public class DifficultyBubble : MonoBehaviour
{
	public int Value;
	public UILabel Label;
	public UISprite Sprite;

	public event ClickHandler Clicked;
	public delegate void ClickHandler(DifficultyBubble difficultyBubble);

	private void OnClick()
	{
		if (Clicked != null)
		{
			Clicked(this);
		}
	}
}
