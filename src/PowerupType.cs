/*
 * Powerup kinds; Count is six, ahead of None.
 */
using UnityEngine;

public enum PowerupType
{
	Magnet,
	Invulnerability,
	BigCoin,
	TimeBonus,
	CoinMultiplier,
	SpeedBoost,
	Count,
	None
}
