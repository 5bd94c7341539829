/*
 * Exercises content downloads against a temp folder set as the bundle remote path: the download
 * screen fetching a pack, a retry after a pack the server lacks, a downloaded data file overriding
 * the shipped one, and a scene's textures fetched as it loads. Run gives each test a fresh launch,
 * its own data folder and a content folder filled from path and text pairs, and puts the
 * configured remote path back afterwards. Relaunch resets the host and the process-wide statics
 * and registers the prefabs and scenes again, so calling it a second time inside a test checks
 * what a later launch still finds on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DownloadTests
{
	// A new launch of the game on the same device: the host, and the services and lists that live as
	// long as the process does.
	private static void Relaunch()
	{
		Host.Reset();
		AudioPrefabs.Register();
		UIPrefabs.Register();
		DownloadScenes.Register();
		// Maps the download screen's next scene to an empty loader, so reaching it can be checked
		// by name alone.
		Host.Scenes["Next"] = () => { };
		ProcessStatics.Reset();
	}

	// The test's own data folder and content server folder (its path in lz_Content), holding the
	// given files, "<pack>/<file>" each with its text.
	private static void Run( Action<string> test, params string[] files )
	{
		// Read before the try so the finally can restore it even when setup throws;
		// BundleConfig.Instance is shared with every other test.
		string lz_Shipped = BundleConfig.Instance.BundleRemotePath;
		string lz_Root = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		string lz_Content = Path.Combine( lz_Root, "Content" );
		try
		{
			Relaunch();
			Host.DataFolder = Path.Combine( lz_Root, "Data" );
			BundleConfig.Instance.BundleRemotePath = lz_Content;
			// The params are read in pairs, a path and then its text, so "Monsters/a.1.tx2d",
			// "Texture2D a" adds one file.
			for ( int i = 0; i < files.Length; i += 2 )
			{
				AddFile( lz_Content, files[i], files[i + 1] );
			}
			test( lz_Content );
		}
		finally
		{
			BundleConfig.Instance.BundleRemotePath = lz_Shipped;
		}
	}

	private static void AddFile( string content, string path, string text )
	{
		// Creates the pack's subfolder first, so a path such as "Toxicity/x.1.tx2d" can be
		// written; an existing folder is left as it is.
		Directory.CreateDirectory( Path.GetDirectoryName( Path.Combine( content, path ) ) );
		File.WriteAllText( Path.Combine( content, path ), text );
	}

	// The download screen as the game opens it for some packs, without asking first.
	private static DownloadingScreen OpenDownloadScreen( params string[] packs )
	{
		// These statics are set before LoadScene, so the screen the scene makes already sees them.
		DownloadingScreen.sShowSplashDisplay = true;
		DownloadingScreen.sPromptToDownload = false;
		DownloadingScreen.CheckForUpdateOnly = false;
		DownloadingScreen.NotifyOnNetworkDown = false;
		DownloadingScreen.sNextSceneName = "Next";
		DownloadingScreen.sFileToDownload = new List<string>( packs );
		Host.LoadScene( "DownloadScene" );
		// Null if the scene made no screen; the as cast then leaves the result null.
		return UnityEngine.Object.FindObjectOfType( typeof( DownloadingScreen ) ) as DownloadingScreen;
	}

	// The pack's folder has the tag character in its name, which is no tag of its files.
	[Fact]
	public void APackIsDownloadedWithProgressOnTheScreenAndItsBundleIsLaterLoadedWithoutTheServer()
	{
		Run( lz_Content =>
		{
			DownloadingScreen lo_Screen = OpenDownloadScreen( "Monster_Pack" );
			UILabel lo_Label = lo_Screen.transform.Find( "progressionLabel" ).GetComponent<UILabel>();
			UISlider lo_Slider = lo_Screen.transform.Find( "progressionSlider" ).GetComponent<UISlider>();
			List<string> lk_Shown = new List<string>();
			// The pack holds three files, so the test expects one third and two thirds to show as
			// 33% and 67%; sampling the label on every frame catches both before it settles at
			// 100%.
			for ( int i = 0; i < 8; i++ )
			{
				Host.Step();
				lk_Shown.Add( lo_Label.text );
			}
			Assert.Contains( "Downloading... 33%", lk_Shown );
			Assert.Contains( "Downloading... 67%", lk_Shown );
			Assert.Equal( "Downloading... 100%", lo_Label.text );
			Assert.Equal( 1.0f, lo_Slider.sliderValue );
			// Only Sulley is checked; it is saved under the AMPS folder, inside its pack's folder,
			// still carrying its version in the file name.
			Assert.True( File.Exists( Path.Combine( Application.persistentDataPath, "AMPS", "Monster_Pack", "Image_Monster_Sulley.2.tx2d" ) ) );
			Host.Step( 40 );
			Assert.Equal( "Next", Application.loadedLevelName );
			Assert.Empty( Host.Exceptions );

			// With the content folder gone, any fetch from the server fails, so the load after
			// Relaunch can only succeed from the copy saved earlier.
			Directory.Delete( lz_Content, true );
			Relaunch();
			object lo_Asset = null;
			// The success callback stores the asset and the failure callback the error code, so a
			// failure makes the as cast below null.
			UnityService<BundleDownloadManager>.Instance.LoadBundle( "Image_Monster_Sulley", false, ( b, d ) => lo_Asset = b.Asset, ( b, e, m, d ) => lo_Asset = e );
			Host.Step( 6 );
			Assert.Equal( "Image_Monster_Sulley", ( lo_Asset as Texture2D ).name );
			// The library knows the bundle by its bare name, without the ".2" version the file was
			// stored with.
			Assert.Equal( "Image_Monster_Sulley", UnityService<BundleLibrary>.Instance.GetBundleInfo( "Image_Monster_Sulley", true ).Name );
			Assert.Empty( Host.Exceptions );
		}, "Monster_Pack/Image_Monster_Mike.1.tx2d", "Texture2D Image_Monster_Mike\n", "Monster_Pack/Image_Monster_Sulley.2.tx2d", "Texture2D Image_Monster_Sulley\n",
			"Monster_Pack/Image_Monster_Don.1.tx2d", "Texture2D Image_Monster_Don\n" );
	}

	[Fact]
	public void APackMissingFromTheServerFailsAndTheScreenOffersARetryThatFetchesIt()
	{
		Run( lz_Content =>
		{
			int li_Failures = 0;
			// Kept in a local so the very same delegate can be removed below; otherwise it would
			// stay on the static event for later tests.
			AmpsEventListener.DownloadFileFailedDelegate lo_Count = () => li_Failures++;
			AmpsEventListener.downloadFileFailed += lo_Count;
			OpenDownloadScreen( "Monsters", "Toxicity" );
			Host.Step( 20 );
			AmpsEventListener.downloadFileFailed -= lo_Count;
			// Only the Toxicity pack is absent, so exactly one failure is counted.
			Assert.Equal( 1, li_Failures );
			Assert.Equal( "Download error", PopupMenu.Instance.transform.Find( "titleLabel" ).GetComponent<UILabel>().text );
			Assert.Equal( "DownloadScene", Application.loadedLevelName );

			// A retry while the server still lacks it fails again and offers the retry again.
			PopupMenu.Instance.transform.Find( "twoButtonParent/Yes" ).gameObject.SendMessage( "OnClick" );
			Host.Step( 40 );
			// Still open because the retry failed again and the popup was shown once more.
			Assert.False( PopupMenu.Instance.IsClosedOrClosing );

			// Once the file is there, the next retry completes and the screen moves on to Next.
			AddFile( lz_Content, "Toxicity/Image_Background_TC.1.tx2d", "Texture2D Image_Background_TC\n" );
			PopupMenu.Instance.transform.Find( "twoButtonParent/Yes" ).gameObject.SendMessage( "OnClick" );
			Host.Step( 40 );
			Assert.Equal( "Next", Application.loadedLevelName );
			Assert.True( UnityService<BundleLibrary>.Instance.GetBundleInfo( "Image_Background_TC", true ).HasLocalBundle );
		}, "Monsters/Image_Monster_Mike.1.tx2d", "Texture2D Image_Monster_Mike\n" );
	}

	[Fact]
	public void ADownloadedDataFileOverridesTheShippedOneNowAndAtTheNextLaunch()
	{
		Run( lz_Content =>
		{
			// 500 is the shipped price; the content folder's GameSettings.json sets 750.
			Assert.Equal( 500, GameSettings_Data.GetPriceOfCharacter( GameManager.Characters.Sulley ) );
			ManagerSingleton<AmpsGameManager>.Instance.DownloadAssets();
			Host.Step( 5 );
			Assert.Equal( 750, GameSettings_Data.GetPriceOfCharacter( GameManager.Characters.Sulley ) );

			Relaunch();
			// Right after a relaunch the shipped value is back, and one step later the 750 applies
			// again.
			Assert.Equal( 500, GameSettings_Data.GetPriceOfCharacter( GameManager.Characters.Sulley ) );
			Host.Step();
			Assert.Equal( 750, GameSettings_Data.GetPriceOfCharacter( GameManager.Characters.Sulley ) );
		}, "Data/GameSettings.json", "{ \"PriceCharacter_Sulley\": 750 }" );
	}

	[Fact]
	public void ASceneLoadedThroughTheGameFlowGetsItsCDNTexturesFromTheContentServer()
	{
		Run( lz_Content =>
		{
			UITexture lo_Texture = null;
			// The object is named after the bundle, and that name is the ID the texture is loaded
			// by.
			Host.Scenes["Menu"] = () => lo_Texture = new GameObject( "Image_Monster_Mike", typeof( UITexture ), typeof( CDNUITexture ) ).GetComponent<UITexture>();
			GameFlowManager.LoadScene( "Menu", "LoadingScreen_Black" );
			Host.Step( 10 );
			Assert.Equal( "Image_Monster_Mike", lo_Texture.mainTexture.name );
		}, "BundleDictionary.json", "{ \"Entries\": [ { \"ID\": \"Image_Monster_Mike\", \"Path\": \"Image_Monster_Mike.tx2d\", \"Version\": 1 } ] }",
			"Image_Monster_Mike.1.tx2d", "Texture2D Image_Monster_Mike\n" );
	}
}
