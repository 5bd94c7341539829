// Plug-in stand-in: the AMPS native downloader. Its content server is a folder on this machine that the caller
// names (never a network address); each sub-folder of it is a pack. A download copies the pack files that are new
// (the device has no copy of that date) into Application.persistentDataPath/AMPS/<pack>, one file a frame, and
// reports the progress in percent. A file named <name>.<version>.<extension> is known by <name>, any other by its
// whole file name. A pack the server lacks, or a file that can't be copied, is reported as failed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class AmpsBinding : MonoBehaviour
{
	// Runs the plug-in's work over frames; it goes with the host's objects.
	private static AmpsBinding s_Runner;

	private bool m_Busy;

	private static AmpsBinding Runner
	{
		get
		{
			if ( s_Runner == null )
			{
				s_Runner = new GameObject( "AmpsBinding" ).AddComponent<AmpsBinding>();
				DontDestroyOnLoad( s_Runner.gameObject );
			}
			return s_Runner;
		}
	}

	private static string DeviceFolder
	{
		get { return Path.Combine( Application.persistentDataPath, "AMPS" ); }
	}

	// Answers on the next frame: true when the server holds a file the device lacks.
	public static void checkForUpdate( string server, Action<bool> done )
	{
		Runner.StartCoroutine( Check( server, done ) );
	}

	// Starts copying the new files of the named packs (of every pack when null); false when a download already runs.
	public static bool download( string server, string[] packs, Action<string, string> received, Action<string> failed,
		Action<float> progress, Action finished )
	{
		if ( Runner.m_Busy )
		{
			return false;
		}
		Runner.m_Busy = true;
		Runner.StartCoroutine( Runner.Download( server, packs, received, failed, progress, finished ) );
		return true;
	}

	private static IEnumerator Check( string server, Action<bool> done )
	{
		yield return null;
		done( NewFiles( server, null, new List<string>() ).Count > 0 );
	}

	private IEnumerator Download( string server, string[] packs, Action<string, string> received, Action<string> failed,
		Action<float> progress, Action finished )
	{
		// The plug-in answers on a later frame, also when there is nothing to copy.
		yield return null;
		List<string> lk_Missing = new List<string>();
		List<string> lk_Files = NewFiles( server, packs, lk_Missing );
		foreach ( string lz_Pack in lk_Missing )
		{
			failed( lz_Pack );
		}
		for ( int i = 0; i < lk_Files.Count; i++ )
		{
			progress( 100.0f * i / lk_Files.Count );
			yield return null;
			string lz_Copy = Path.Combine( DeviceFolder, Path.GetRelativePath( server, lk_Files[i] ) );
			string lz_Name = Regex.Replace( Path.GetFileName( lk_Files[i] ), @"\.\d+\.[^.]+$", "" );
			try
			{
				Directory.CreateDirectory( Path.GetDirectoryName( lz_Copy ) );
				File.Copy( lk_Files[i], lz_Copy, true );
				File.SetLastWriteTimeUtc( lz_Copy, File.GetLastWriteTimeUtc( lk_Files[i] ) );
			}
			catch ( IOException )
			{
				failed( lz_Name );
				continue;
			}
			received( lz_Name, lz_Copy );
		}
		progress( 100.0f );
		m_Busy = false;
		finished();
	}

	// The files of the server's packs (of the named ones, or all) that the device has no copy of with the same date.
	// The named packs the server lacks go to missing (the server itself, when it isn't there).
	private static List<string> NewFiles( string server, string[] packs, List<string> missing )
	{
		List<string> lk_Files = new List<string>();
		if ( !Directory.Exists( server ) )
		{
			missing.AddRange( packs ?? new string[] { server } );
			return lk_Files;
		}
		foreach ( string lz_Pack in packs ?? Array.ConvertAll( Directory.GetDirectories( server ), Path.GetFileName ) )
		{
			if ( !Directory.Exists( Path.Combine( server, lz_Pack ) ) )
			{
				missing.Add( lz_Pack );
				continue;
			}
			foreach ( string lz_File in Directory.GetFiles( Path.Combine( server, lz_Pack ) ) )
			{
				string lz_Copy = Path.Combine( DeviceFolder, lz_Pack, Path.GetFileName( lz_File ) );
				if ( !File.Exists( lz_Copy ) || File.GetLastWriteTimeUtc( lz_Copy ) != File.GetLastWriteTimeUtc( lz_File ) )
				{
					lk_Files.Add( lz_File );
				}
			}
		}
		return lk_Files;
	}
}
