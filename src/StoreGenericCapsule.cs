/*
 * Holds the title, quantity, price and icon widgets shared by the coin-pack and item store
 * entries.
 */
using UnityEngine;

public class StoreGenericCapsule : StoreCapsule
{
    public UILabel LabelTitle;
    public UILabel LabelQuantity;
    public UILabel LabelPrice;
    public UISprite SpriteIcon;
}
