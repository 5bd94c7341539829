using UnityEngine;

/// <summary>
/// A pickup that starts a power-up. Its numbers come from the store's boost table, at the level the
/// player has bought for that boost: ParamFloat_1 is the duration, ParamFloat_2 and ParamInt_1 the
/// boost's own amounts. A power-up lasting no time is instant.
/// </summary>
public class Powerup : Collectable
{
	[SerializeField] private PowerupType _type;

	public PowerupType Type
	{
		get { return _type; }
	}

	/// <summary>
	/// How long the power-up lasts once collected; zero or less for an instant one.
	/// </summary>
	public virtual float Duration
	{
		get { return GetPowerupDuration(_type); }
	}

	public static float GetPowerupDuration(PowerupType type)
	{
		return GetLevelData(type).ParamFloat_1;
	}

	public static float GetFloatParam2(PowerupType type)
	{
		return GetLevelData(type).ParamFloat_2;
	}

	public static int GetIntParam1(PowerupType type)
	{
		return GetLevelData(type).ParamInt_1;
	}

	/// <summary>
	/// The boost's row at the player's level; a boost never bought reads its first, free level.
	/// </summary>
	private static Store_Data.JSONTabBoost.JSONItem.JSONLevels GetLevelData(PowerupType type)
	{
		int level = Mathf.Max(0, GameData.Instance.CurrentPlayerData.BoostUnlockLevel[(int)type]);
		return AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items[(int)type].Levels[level];
	}
}
