// The host's part: the game's Resources assets under "Services/", built in code the way the engine would load them.
using System;
using System.IO;
using LitJson;
using UnityEngine;

public static class ServicesAssets
{
	public static void Register()
	{
		Host.Prefabs["Services/QualitySettings"] = () => new GameObject( "QualitySettings", typeof( QualityManager ) );
		// The asset's rows are the data file src/Resources/Services/GameCenterData.json.
		Host.Prefabs["Services/GameCenterData"] = () =>
		{
			JsonMapper.RegisterImporter<string, GameCenterData.AchievementType>( s => (GameCenterData.AchievementType)Enum.Parse( typeof( GameCenterData.AchievementType ), s ) );
			JsonMapper.RegisterImporter<string, GameCenterData.LeaderboardType>( s => (GameCenterData.LeaderboardType)Enum.Parse( typeof( GameCenterData.LeaderboardType ), s ) );
			return JsonMapper.ToObject<GameCenterData>( File.ReadAllText( Path.Combine( Host.ResourcesFolder, "Services/GameCenterData.json" ) ) );
		};
	}
}
