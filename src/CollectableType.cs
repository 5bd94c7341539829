/*
 * Collectable kinds, with Count equal to seven and None after it.
 */
using UnityEngine;

public enum CollectableType
{
	Magnet,
	Invulnerability,
	BigCoin,
	TimeBonus,
	CoinMultiplier,
	SpeedBoost,
	ScareCard,
	Count,
	None
}
