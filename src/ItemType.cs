/// <summary>
/// Categories of items: obstacles, collectables, coins and powerups.
/// </summary>
public enum ItemType
{
	Obstacle,
	Collectable,
	Coin,
	Powerup
}
