/*
 * Card showing the selected character's sprite, plus a ribbon when a new character is unlocked;
 * OnCardClicked raises OnLittleCardClicked with the card itself, and does so only if a handler is
 * subscribed.
 */
using UnityEngine;

public class LittleCard : MonoBehaviour
{
	public event OnLittleCardClickedHandler OnLittleCardClicked;
	public UISprite CardSprite;
	public Transform NewRibbon;

	private void Awake()
	{
		CardSprite.spriteName = GetSpriteName();
		NewRibbon.gameObject.SetActive(GameData.Instance.CurrentPlayerData.HasNewCharacterUnlocked);
	}

	private void OnCardClicked()
	{
		if (OnLittleCardClicked != null)
		{ 
			OnLittleCardClicked(this); 
		}
	}

	private string GetSpriteName()
	{
		switch (GameManager.SelectedCharacter)
		{
			// A character not listed here gets the same card as Mike.
			case GameManager.Characters.Mike:	        default:  return "card_mike";
			case GameManager.Characters.Sulley:		return "card_sullivan";
			case GameManager.Characters.Squishie:	return "card_scott";
		}
	}

	public delegate void OnLittleCardClickedHandler(LittleCard littleCard);
}
