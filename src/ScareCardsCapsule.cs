/*
 * Prepares one page of scare cards from the child sprites of CardsTransform and passes card clicks
 * on by object name. Awake reads each sprite's name as a ScareCard value. It checks that value
 * against the player's unlocked and newly unlocked sets to hide the sprite, to turn off clicking,
 * and to show or hide that card's banner.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScareCardsCapsule : MonoBehaviour
{
    public delegate void OnClickHandler(string name);
    public event OnClickHandler OnClick;

    public Transform CardsTransform;
    public GameObject[] NewBanners;

    List<UISprite> _buttons = new List<UISprite>();

    protected void Awake()
    {
        for (int i = 0; i < CardsTransform.GetChildCount(); i++)
        {
            UISprite mySprite = CardsTransform.GetChild(i).GetComponent<UISprite>();
            if (mySprite != null)
            {
                _buttons.Add(mySprite);

                ScareCard uniqueCard = ScareCard.COUNT;
                try
                {
                    // A name that does not parse leaves uniqueCard at COUNT.
                    uniqueCard = (ScareCard)System.Enum.Parse(typeof(ScareCard), mySprite.name);
                }
                catch { }

                if (GameData.Instance.CurrentPlayerData.UnlockedScareCards.Contains(uniqueCard))
                {
                    mySprite.enabled = false;
                    if (GameData.Instance.CurrentPlayerData.NewUnlockedScareCards.Contains(uniqueCard))
                    {
                        // Removed here so the banner shows only the first time the card is
                        // displayed after it is unlocked.
                        GameData.Instance.CurrentPlayerData.NewUnlockedScareCards.Remove(uniqueCard);
                        NewBanners[(int)uniqueCard].SetActive(true);
                    }
                    else
                    {
                        NewBanners[(int)uniqueCard].SetActive(false);
                    }
                }
                else
                {
                    BoxCollider boxCollider = mySprite.GetComponent<BoxCollider>();
                    if (boxCollider != null)
                    {
                        // Locked cards lose their collider so they cannot be clicked.
                        boxCollider.enabled = false;
                    }
                    NewBanners[(int)uniqueCard].SetActive(false);
                }
            }
        }
    }

    private void OnSelectClicked(GameObject sender)
    {
        // Passes on the clicked object's name, which ScareCardsSelection then uses as the card
        // key.
        if (OnClick != null)
            OnClick(sender.name);
    }
}
