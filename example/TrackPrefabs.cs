// The host's part: the track generator prefabs the minigames load from Resources, one per difficulty
// ("CA_TrackGenerator/TrackGenerator<n>" for Chase Belnono, "TrackGenerator/TC_TrackGenerator<n>" for Toxicity
// Challenge), and their blocks, found by their file name. A generator holds the two pools its blocks and their
// objects come from. A block is a straight piece kBlockLength long along z, its In anchor at its origin and its
// Out anchor at its far end, with splines from end to end (Chase: one for the runner, Belnono and the objects;
// Toxicity: the six lanes, kLaneWidth apart with lane 3 in the middle, and the camera's two). A start block is
// kStartBlockLength long, so that the runner, placed 13 ahead of its beginning, starts in it.
// Every block is available in every level. Chase blocks are all of environment 1; Toxicity zone n (the
// generator's environment index n) is environment bit n-1, and a junction block leads from one zone into the next.
// The generator's own test scene ("TestPathCreation") is here too.
using System;
using System.Collections.Generic;
using static UIPrefabs;
using UnityEngine;

public static class TrackPrefabs
{
	public const float kBlockLength = 10.0f;
	public const float kStartBlockLength = 20.0f;
	public const float kLaneWidth = 1.5f;
	public const int kDifficultyCount = 31;
	public const int kZoneCount = 3;

	private const int kChaseSplines = (int)( SplineType.eMainCharacter | SplineType.eTarget | SplineType.eDynamicObject );

	public static void Register()
	{
		List<string> lk_ChaseBlocks = new List<string> { "CA_Road_01", "CA_Road_02", "CA_Road_03" };
		List<string> lk_ToxicityBlocks = new List<string>();
		for ( int li_Zone = 1; li_Zone <= kZoneCount; li_Zone++ )
		{
			int li_Environment = 1 << ( li_Zone - 1 );
			for ( int li_Block = 1; li_Block <= 2; li_Block++ )
			{
				Block( string.Format( "TC_Zone{0}_0{1}", li_Zone, li_Block ), li_Environment, li_Environment, false );
				lk_ToxicityBlocks.Add( string.Format( "TC_Zone{0}_0{1}", li_Zone, li_Block ) );
			}
			if ( li_Zone < kZoneCount )
			{
				Block( "TC_Junction_0" + li_Zone, li_Environment, li_Environment << 1, false );
				lk_ToxicityBlocks.Add( "TC_Junction_0" + li_Zone );
			}
		}
		foreach ( string lz_Block in lk_ChaseBlocks )
		{
			Block( lz_Block, 1, 1, true );
		}
		Block( "CA_Start_01", 1, 1, true );
		Block( "CA_End_01", 1, 1, true );
		Block( "TC_Start_01", 1, 1, false, kStartBlockLength );
		Block( "TC_End_01", 1, 1, false );

		for ( int li_Difficulty = 0; li_Difficulty < kDifficultyCount; li_Difficulty++ )
		{
			Host.Prefabs["CA_TrackGenerator/TrackGenerator" + li_Difficulty] = () => Generator( "CA_Start_01", lk_ChaseBlocks, "CA_End_01", 2, new List<int>() ).gameObject;
			Host.Prefabs["TrackGenerator/TC_TrackGenerator" + li_Difficulty] = () => ToxicityGenerator( lk_ToxicityBlocks );
		}

		// The generator's own test scene: a Chase generator, and the follower its manager moves along the track.
		Host.Scenes["TestPathCreation"] = () =>
		{
			GameObjectTools.InstanciateFromRessource<TrackGenerator>( "CA_TrackGenerator/TrackGenerator0" );
			new GameObject( "TestPathCreationManager" ).AddComponent<TestPathCreationManager>().mo_ControlledObjectTransform = new GameObject( "Follower" ).transform;
		};
	}

	private static TrackGenerator Generator( string start, List<string> blocks, string end, int repetitionWindow, List<int> environments )
	{
		GameObject lo_Root = new GameObject( "TrackGenerator" );
		TrackGenerator lo_Generator = lo_Root.AddComponent<TrackGenerator>();
		lo_Root.AddComponent<PathComponentPool>();
		lo_Root.AddComponent<SpawnableObjectPool>();
		Set( lo_Generator, "_startingComponentPaths", new List<string> { start } );
		Set( lo_Generator, "_pathComponentPaths", new List<string>( blocks ) );
		Set( lo_Generator, "_endingComponentPaths", new List<string> { end } );
		Set( lo_Generator, "mi_MinimalBlockCountBeforeRepet", repetitionWindow );
		lo_Generator.EnvironnementIndexes = environments;
		return lo_Generator;
	}

	private static GameObject ToxicityGenerator( List<string> blocks )
	{
		List<int> lk_Environments = new List<int>();
		List<TrackGeneratorData_TC.ZoneData> lk_Zones = new List<TrackGeneratorData_TC.ZoneData>();
		for ( int li_Zone = 1; li_Zone <= kZoneCount; li_Zone++ )
		{
			lk_Environments.Add( li_Zone );
			lk_Zones.Add( new TrackGeneratorData_TC.ZoneData { _forcedUrchinTypes = new UrchinType[0] } );
		}
		TrackGenerator lo_Generator = Generator( "TC_Start_01", blocks, "TC_End_01", 1, lk_Environments );
		Set( lo_Generator.gameObject.AddComponent<TrackGeneratorData_TC>(), "_environementProperties", lk_Zones );
		return lo_Generator.gameObject;
	}

	internal static void Block( string name, int environmentIn, int environmentOut, bool chase, float length = kBlockLength )
	{
		Host.Prefabs[name] = () =>
		{
			PathComponent lo_Block = new GameObject( name ).AddComponent<PathComponent>();
			lo_Block.PathInInfo = new PathInOutInfo { EnvType = environmentIn };
			lo_Block.PathOutInfo = new PathInOutInfo { EnvType = environmentOut, LocalPosition = new Vector3( 0, 0, length ) };
			List<int> lk_Levels = new List<int>();
			for ( int i = 0; i < kDifficultyCount; i++ )
			{
				lk_Levels.Add( i );
			}
			Set( lo_Block, "_levels", lk_Levels );

			if ( chase )
			{
				Spline( lo_Block, kChaseSplines, Vector3.zero, length );
			}
			else
			{
				for ( int li_Lane = 1; li_Lane <= 6; li_Lane++ )
				{
					Spline( lo_Block, (int)SplineType.eToxicityChallengeLane_01 << ( li_Lane - 1 ), new Vector3( ( li_Lane - 3 ) * kLaneWidth, 0, 0 ), length );
				}
				Spline( lo_Block, (int)SplineType.eCameraSpline, new Vector3( 0, 3, 0 ), length );
				Spline( lo_Block, (int)SplineType.eCameraLookAtSpline, new Vector3( 0, 1, 0 ), length );
			}
			return lo_Block.gameObject;
		};
	}

	// A straight spline along the block, at that offset from its axis.
	private static void Spline( PathComponent block, int mask, Vector3 offset, float length )
	{
		SplineFrom3DPoint lo_Spline = new GameObject( "Spline_" + mask ).AddComponent<SplineFrom3DPoint>();
		lo_Spline.transform.parent = block.transform;
		lo_Spline.SplineTypeMask = mask;
		lo_Spline.StartPoint = offset;
		lo_Spline.EndPoint = offset + new Vector3( 0, 0, length );
		lo_Spline.UpdateSplineData();
	}
}
