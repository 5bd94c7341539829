using System;
using System.Linq;
using System.Reflection;
using Xunit;

// The host is one engine for the whole process: tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

// The statics the game and its stand-ins keep for as long as the process lives. A test that plays a
// new launch of the game puts them back where a new process starts them.
public static class ProcessStatics
{
	public static void Forget( Type type, string field, object value = null )
	{
		type.GetField( field, BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, value );
	}

	public static void Reset()
	{
		foreach ( FieldInfo lo_Event in typeof( GameCenterManager ).GetFields( BindingFlags.NonPublic | BindingFlags.Static )
			.Concat( typeof( GoogleIABManager ).GetFields( BindingFlags.NonPublic | BindingFlags.Static ) ) )
		{
			lo_Event.SetValue( null, null );
		}
		Forget( typeof( UnityService<GameCenterService> ), "_instance" );
		Forget( typeof( UnityService<BundleLibrary> ), "_instance" );
		Forget( typeof( UnityService<BundleDownloadManager> ), "_instance" );
		Forget( typeof( AssetBundleJSONDataLoader<GameSettings_Data> ), "_instance" );
		Forget( typeof( AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data> ), "_instance" );
		Forget( typeof( AssetBundleJSONDataLoader<ToxicityGameManager_Data> ), "_instance" );
		Forget( typeof( LocalAssetPathManager ), "_localAssetPathData", new LocalAssetPathDatas() );
		Forget( typeof( GameData ), "_sInstance" );
		Forget( typeof( BuildConfig_Data ), "_instance" );
		Forget( typeof( AssetBundleJSONDataLoader<AdManager_Data> ), "_instance" );
		Forget( typeof( AdsManager ), "_sInstance" );
		Forget( typeof( MainMenu ), "firstTimeUpdate", true );
		Forget( typeof( GameManager ), "_isAlreadyLoading", false );
		Prime31.FacebookAndroid.logout();
		TwitterAndroid.logout();
	}
}
