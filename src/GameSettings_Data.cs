/*
 * Holds game and character-shop settings and turns the per-character scalar fields into two lists
 * indexed by GameManager.Characters. OnTestData sizes the lists if they are empty and writes each
 * character's 0-based unlock level and price, and the static getters read those lists through the
 * loader's Instance. GetUnlockedCharacterAtLevel inverts the unlock list, returning
 * Characters.Count when no character matches.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class GameSettings_Data : AssetBundleJSONDataLoader<GameSettings_Data>
{
	protected override string ResourcesFileName
	{
		get { return "AmpsData/GameSettings.json"; }
	}
	
	protected override string FileName
	{
		get { return "GameSettings.json"; }
	}
	
	protected override void DownloadFile( string fileName, AssetBundleJSONDataLoader<GameSettings_Data>.DataLoaded dataLoadedFun )
	{
        ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile( fileName, new AmpsWrapperEvent.DataLoaded( dataLoadedFun.Invoke ) );
	}
	
	protected override void OnTestData() 
	{
		// Only the unlock list's count is checked; both lists get one 0 per character, with
		// Characters.Count giving the number of slots.
		if(CharacterUnlockLevel.Count == 0) // initialize as our default
		{
			for (int i = 0; i < (int)GameManager.Characters.Count; i++)
			{
				CharacterUnlockLevel.Add(0);
				CharacterPrice.Add(0);
			}
		}

        // modify unlock by level to be 0-based
		CharacterUnlockLevel[(int)GameManager.Characters.Mike]			            = 0;
		// Subtracting 1 shifts the configured level to 0-based, so the default 6 becomes 5.
		CharacterUnlockLevel[(int)GameManager.Characters.Sulley]		            = UnlockCharacterLevel_Sulley - 1;
		// The Art values are never copied into a list.
		CharacterUnlockLevel[(int)GameManager.Characters.Squishie]		            = UnlockCharacterLevel_Squishie - 1;
		CharacterUnlockLevel[(int)GameManager.Characters.Don]		            = UnlockCharacterLevel_Don - 1;

		CharacterPrice[(int)GameManager.Characters.Mike]						= 0;
		CharacterPrice[(int)GameManager.Characters.Sulley]						= PriceCharacter_Sulley;
		CharacterPrice[(int)GameManager.Characters.Squishie]						= PriceCharacter_Squishie;
		CharacterPrice[(int)GameManager.Characters.Don]						= PriceCharacter_Don;
	}

	// Optimization / Game Management Data
	public float		ScareCardAppearingChance						= 20;
	public int			NumberOfGamesMinimumBetweenScareCards			= 3;

	// Character Shop Data
	public int			UnlockCharacterLevel_Sulley						= 6;
	public int			UnlockCharacterLevel_Squishie					= 20;
	public int			UnlockCharacterLevel_Don						= 40;
    public int			UnlockCharacterLevel_Art						= 55;
    public int			PriceCharacter_Sulley							= 500;
	public int			PriceCharacter_Squishie							= 5000;
	public int			PriceCharacter_Don								= 10000;
    public int			PriceCharacter_Art								= 20000;


	public List<int>	CharacterUnlockLevel							= new List<int>();
	public List<int>	CharacterPrice									= new List<int>();

	public static int GetPriceOfCharacter( GameManager.Characters character )
	{
		// Indexes the list by enum value, so the list needs an entry at that index or it throws
		// ArgumentOutOfRangeException.
		return Instance.CharacterPrice[(int) character];
	}
	
	public static int GetUnlockedLevelOfCharacter( GameManager.Characters character )
	{
		return Instance.CharacterUnlockLevel[(int) character];
	}
	
	public static GameManager.Characters GetUnlockedCharacterAtLevel(int level)
	{
		// Linear scan, so with duplicate unlock levels the lowest index wins; with defaults, level
		// 5 returns the slot holding UnlockCharacterLevel_Sulley − 1.
		for (int i = 0; i < Instance.CharacterUnlockLevel.Count; i++)
		{
			if(Instance.CharacterUnlockLevel[i] == level)
				return (GameManager.Characters) i;
		}
		return GameManager.Characters.Count;
	}
}
