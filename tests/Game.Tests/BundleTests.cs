using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BundleTests
{
	private const string kBundle = "Image_Background_Loading";

	// A new launch: the host, and the bundle services, which live as long as the process does.
	private static void Relaunch()
	{
		Host.Reset();
		ProcessStatics.Reset();
	}

	// The test's own temp folder, holding the data folder and the content server's folder, which lists
	// one texture bundle in version 2 (and holds its file when withFile).
	private static string MakeFolders( bool withFile )
	{
		Relaunch();
		string lz_Root = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		Host.DataFolder = Path.Combine( lz_Root, "Data" );
		string lz_Content = Path.Combine( lz_Root, "CDN" );
		Directory.CreateDirectory( lz_Content );
		File.WriteAllText( Path.Combine( lz_Content, "BundleDictionary.json" ),
			"{ \"Entries\": [ { \"ID\": \"" + kBundle + "\", \"Path\": \"" + kBundle + ".tx2d\", \"Version\": 2 } ] }" );
		if ( withFile )
		{
			File.WriteAllText( Path.Combine( lz_Content, kBundle + ".2.tx2d" ), "Texture2D " + kBundle + "\n" );
		}
		BundleConfig.Instance.BundleRemotePath = lz_Content;
		return lz_Content;
	}

	// Loads the bundle over a few frames and returns its asset, or the error code it failed with.
	private static object Load( string name )
	{
		object lo_Result = null;
		UnityService<BundleDownloadManager>.Instance.LoadBundle( name, false, ( b, d ) => lo_Result = b.Asset, ( b, e, m, d ) => lo_Result = e, null );
		Host.Step( 6 );
		return lo_Result;
	}

	[Fact]
	public void ABundleOnTheContentFolderIsDownloadedCachedAndNextTimeLoadedFromTheCache()
	{
		string lz_Shipped = BundleConfig.Instance.BundleRemotePath;
		try
		{
			string lz_Content = MakeFolders( true );

			Texture2D lo_Texture = Load( kBundle ) as Texture2D;
			Assert.Equal( kBundle, lo_Texture.name );
			Assert.True( File.Exists( Path.Combine( Application.persistentDataPath, "Bundles", kBundle + ".tx2d" ) ) );

			Directory.Delete( lz_Content, true );
			Relaunch();
			lo_Texture = Load( kBundle ) as Texture2D;
			Assert.Equal( kBundle, lo_Texture.name );
			Assert.Equal( 2, UnityService<BundleLibrary>.Instance.GetBundleInfo( kBundle, true ).LocalVersion );
			Assert.Empty( Host.Exceptions );
		}
		finally
		{
			BundleConfig.Instance.BundleRemotePath = lz_Shipped;
		}
	}

	[Fact]
	public void AnUnknownBundleNameFails()
	{
		string lz_Shipped = BundleConfig.Instance.BundleRemotePath;
		try
		{
			MakeFolders( true );
			Assert.Equal( BundleInfo.ErrorCode.BundleNameDoesNotExist, Load( "Image_Unknown" ) );
		}
		finally
		{
			BundleConfig.Instance.BundleRemotePath = lz_Shipped;
		}
	}

	[Fact]
	public void ABundleListedButMissingOnTheContentFolderFailsAndIsNotCached()
	{
		string lz_Shipped = BundleConfig.Instance.BundleRemotePath;
		try
		{
			MakeFolders( false );
			Assert.Equal( BundleInfo.ErrorCode.WWWError, Load( kBundle ) );
			Assert.False( UnityService<BundleLibrary>.Instance.GetBundleInfo( kBundle, true ).HasLocalBundle );
			Assert.Equal( 1, UnityService<BundleLibrary>.Instance.GetBundleInfo( kBundle, true ).DownloadFailures );
		}
		finally
		{
			BundleConfig.Instance.BundleRemotePath = lz_Shipped;
		}
	}
}
