/*
 * Tests the track generator inside a reset host. Each test gets a fresh temporary data folder and
 * the registered track prefabs. It builds a generator from a resource path, drains its preload
 * enumerator, and then calls InitLevel before it spawns blocks or moves followers along them. The
 * tests keep one reference to PathElementsObjects and inspect it after each spawn or end request,
 * so the assertions rely on the generator changing that same list in place. The last two tests
 * drive the track frame by frame with Host.Step, once through a whole scene and once through a
 * physics body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TrackTests
{
	/// <summary>
	/// These are the resource paths that the two generator prefabs are loaded from. The second one
	/// is loaded with fromResources set to false.
	/// </summary>
	private const string kChaseGenerator = "CA_TrackGenerator/TrackGenerator0";
	private const string kToxicityGenerator = "TrackGenerator/TC_TrackGenerator0";

	// Moves its body along the track each physics step, at 15 a second, 1 to the right of the spline.
	private class Runner : Sellaria_GameObject
	{
		/// <summary>
		/// This field must be set after AddComponent and before the first physics step, because
		/// FixedUpdate calls through it without a null check.
		/// </summary>
		public SplineFollowerPhysic Physic;

		private void FixedUpdate()
		{
			Physic.FixedExecute( 3.0f, 15.0f, CachedRigidbody, false, 1.0f );
		}
	}

	private static void ResetHost()
	{
		Host.Reset();
		// Each reset gets a new folder under the temp path, so data written by one test cannot be
		// read by the next.
		Host.DataFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		TrackPrefabs.Register();
	}

	// The generator as the minigames make it: instantiated from its prefab, then its blocks preloaded.
	private static TrackGenerator LoadGenerator( string path, bool fromResources = true )
	{
		ResetHost();
		TrackGenerator lo_Generator = GameObjectTools.InstanciateFromRessource<TrackGenerator>( path );
		lo_Generator.IsLoadedFromResources = fromResources;
		// PreloadLevel is an enumerator, and stepping it to completion here loads the blocks
		// without running any frames, so InitLevel can follow at once.
		IEnumerator lo_Preload = lo_Generator.PreloadLevel( false );
		while ( lo_Preload.MoveNext() )
		{
		}
		return lo_Generator;
	}

	private static void AssertJoined( PathComponent previous, PathComponent next )
	{
		// Two blocks count as joined when the next in point lies within 1e-4 of the previous out
		// point, which allows for float rounding.
		Assert.True( ( next.GetInPointWorldPosition() - previous.GetOutPointWorldPosition() ).magnitude < 1e-4f );
	}

	[Fact]
	public void InitLevelLaysTheInitialBlocksEndToEnd()
	{
		TrackGenerator lo_Generator = LoadGenerator( kChaseGenerator );
		lo_Generator.transform.position = new Vector3( 5, 0, 0 );

		lo_Generator.InitLevel( 0x00FFFFFF, 0 );

		List<PathComponent> lk_Blocks = lo_Generator.PathElementsObjects;
		// InitLevel lays ten blocks, and the start block comes first.
		Assert.Equal( 10, lk_Blocks.Count );
		Assert.Equal( "CA_Start_01", lk_Blocks[0].Prefab.name );
		Assert.True( lo_Generator.HasSpawnStartingBlocks );
		// The chain begins at the generator's own position, which here is moved to x 5.
		Assert.Equal( new Vector3( 5, 0, 0 ), lk_Blocks[0].GetInPointWorldPosition() );
		for ( int i = 1; i < lk_Blocks.Count; i++ )
		{
			AssertJoined( lk_Blocks[i - 1], lk_Blocks[i] );
		}
		Assert.Equal( 100.0f, lk_Blocks[9].GetOutPointWorldPosition().z, 3 );
	}

	[Fact]
	public void SpawnNextElementAddsABlockAtTheEndDropsTheFirstAndAvoidsRepeats()
	{
		TrackGenerator lo_Generator = LoadGenerator( kChaseGenerator );
		lo_Generator.InitLevel( 0x00FFFFFF, 0 );
		List<PathComponent> lk_Blocks = lo_Generator.PathElementsObjects;

		for ( int i = 0; i < 20; i++ )
		{
			PathComponent lo_Second = lk_Blocks[1];
			PathComponent lo_Last = lk_Blocks[lk_Blocks.Count - 1];

			PathComponent lo_Added = lo_Generator.SpawnNextElement();

			Assert.Equal( 10, lk_Blocks.Count );
			// Each spawn shifts the list by one: the old second block becomes first, and the new
			// block takes index 9, so the count stays at 10.
			Assert.Same( lo_Second, lk_Blocks[0] );
			Assert.Same( lo_Added, lk_Blocks[9] );
			AssertJoined( lo_Last, lo_Added );
			// The prefab's repetition window is 2, and three blocks are valid.
			Assert.NotSame( lk_Blocks[8].Prefab, lo_Added.Prefab );
			Assert.NotSame( lk_Blocks[7].Prefab, lo_Added.Prefab );
		}
	}

	[Fact]
	public void AnEndRequestMakesTheNextSpawnAnEndBlockAndRaisesEndCallBack()
	{
		TrackGenerator lo_Generator = LoadGenerator( kChaseGenerator );
		lo_Generator.InitLevel( 0x00FFFFFF, 0 );
		List<PathComponent> lk_Blocks = lo_Generator.PathElementsObjects;
		int li_Ends = 0;
		lo_Generator.EndCallBack += () => li_Ends++;

		// The end comes one block after block 3: the blocks after block 4 are dropped.
		lo_Generator.AddEndLevelAsSoonAsPossible( lk_Blocks[3], 1 );
		// Blocks 5 to 9 were removed, which leaves indices 0 to 4.
		Assert.Equal( 5, lk_Blocks.Count );
		Assert.False( lo_Generator.IsFinished() );

		PathComponent lo_End = lo_Generator.SpawnNextElement( false );

		Assert.Equal( "CA_End_01", lo_End.Prefab.name );
		Assert.Same( lo_End, lk_Blocks[5] );
		AssertJoined( lk_Blocks[4], lo_End );
		// EndCallBack fires once, when the end block is spawned, and only then does IsFinished
		// become true.
		Assert.Equal( 1, li_Ends );
		Assert.True( lo_Generator.IsFinished() );
	}

	[Fact]
	public void AFollowerMovedByADistanceCrossesIntoTheNextBlock()
	{
		TrackGenerator lo_Generator = LoadGenerator( kChaseGenerator );
		lo_Generator.InitLevel( 0x00FFFFFF, 0 );
		List<PathComponent> lk_Blocks = lo_Generator.PathElementsObjects;
		SplineFollowerData lo_Follower = new SplineFollowerData();
		List<PathComponent[]> lk_Changes = new List<PathComponent[]>();
		lo_Follower.ChangeBlockCallBack += ( o, n ) => lk_Changes.Add( new PathComponent[] { o, n } );
		// The follower starts 4 along block 0.
		lo_Follower.Init( SplineType.eMainCharacter, lk_Blocks[0], 4.0f );

		// GetNextPosition only predicts: 4 plus 14 gives z 18, while the follower stays on block
		// 0.
		Assert.Equal( 18.0f, lo_Follower.GetNextPosition( 14.0f ).z, 3 );
		Assert.Same( lk_Blocks[0], lo_Follower.GetPath() );

		Assert.True( lo_Generator.UpdateFollowPosition( lo_Follower, 14.0f ) );

		Assert.Same( lk_Blocks[1], lo_Follower.GetPath() );
		// Block 0 is 10 long along z, so moving 14 from 4 reaches 18, and 18 minus 10 leaves 8 on
		// block 1.
		Assert.Equal( 8.0f, lo_Follower.SplineDistance, 3 );
		Assert.Equal( 18.0f, lo_Follower.GetCurrentPosition().z, 3 );
		Assert.Equal( 2, lk_Changes.Count );
		// Init itself raises the change callback with a null old block, so two changes are
		// recorded rather than one.
		Assert.Equal( new PathComponent[] { null, lk_Blocks[0] }, lk_Changes[0] );
		Assert.Equal( new PathComponent[] { lk_Blocks[0], lk_Blocks[1] }, lk_Changes[1] );
	}

	[Fact]
	public void AWantedEnvironmentIsReachedThroughAJunctionBlock()
	{
		// As Toxicity loads it: by bundle name, from Resources when there is no such bundle.
		TrackGenerator lo_Generator = LoadGenerator( kToxicityGenerator, false );
		lo_Generator.InitLevel( lo_Generator.EnvironnementIndexes[0], 0 );
		// Before any change, every initial block leaves in environment 1.
		Assert.All( lo_Generator.PathElementsObjects, p => Assert.Equal( 1, p.PathOutInfo.EnvType ) );

		// WantedEnvironment is a bit mask in which environment index n maps to bit n minus 1.
		lo_Generator.WantedEnvironment = 1 << ( lo_Generator.EnvironnementIndexes[1] - 1 );
		PathComponent lo_Junction = lo_Generator.SpawnNextElement();
		PathComponent lo_Next = lo_Generator.SpawnNextElement();

		Assert.Equal( "TC_Junction_01", lo_Junction.Prefab.name );
		// The junction switches the current environment and clears the wanted mask to 0, so the
		// block after it enters environment 2.
		Assert.Equal( 2, lo_Generator.CurrentEnvironment );
		Assert.Equal( 0, lo_Generator.WantedEnvironment );
		Assert.Equal( 2, lo_Next.PathInInfo.EnvType );
		Assert.NotNull( lo_Next.GetSpline( SplineType.eToxicityChallengeLane_06, false ) );
	}

	// A spline's length follows an edit of its points, after it has been read once.
	[Fact]
	public void ASplinesLengthFollowsAnEditOfItsPoints()
	{
		TrackGenerator lo_Generator = LoadGenerator( kChaseGenerator );
		lo_Generator.InitLevel( 0x00FFFFFF, 0 );
		SplineFrom3DPoint lo_Spline = lo_Generator.PathElementsObjects[0].GetSpline( SplineType.eMainCharacter, false );
		// Reading the length once here is what the later read has to refresh after the edit.
		float lf_Length = lo_Spline.GetMaxSplineDistance();

		// The point at index -2 is moved to the end point plus the whole start-to-end span, which
		// roughly doubles the chord, so the length only passes the check if it is recomputed.
		lo_Spline.UpdateDataPoint( -2, lo_Spline.EndPoint + ( lo_Spline.EndPoint - lo_Spline.StartPoint ) );

		Assert.True( lo_Spline.GetMaxSplineDistance() > lf_Length * 1.5f );
	}

	[Fact]
	public void TheTestPathCreationSceneRunsTheGeneratorOnItsOwn()
	{
		ResetHost();
		Host.LoadScene( "TestPathCreation" );
		Transform lo_Moved = GameObject.Find( "Follower" ).transform;

		// Thirty steps make up the one second that the z range below counts on.
		Host.Step( 30 );

		Assert.Empty( Host.Exceptions );
		Assert.True( ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count > 30 );
		// 100 a second for a second.
		Assert.InRange( lo_Moved.position.z, 90.0f, 110.0f );
		// The follower keeps to x 0, so the track runs straight along z.
		Assert.Equal( 0.0f, lo_Moved.position.x, 3 );
	}

	[Fact]
	public void ABodyDrivenBySplineFollowerPhysicRunsAlongTheTrack()
	{
		TrackGenerator lo_Generator = LoadGenerator( kChaseGenerator );
		lo_Generator.InitLevel( 0x00FFFFFF, 0 );
		SplineFollowerData lo_Follower = new SplineFollowerData();
		lo_Follower.Init( SplineType.eMainCharacter, lo_Generator.PathElementsObjects[0], 0.0f );
		GameObject lo_Object = new GameObject( "Runner" );
		lo_Object.AddComponent<Rigidbody>().useGravity = false;
		Runner lo_Runner = lo_Object.AddComponent<Runner>();
		lo_Runner.Physic = new SplineFollowerPhysic( lo_Runner, lo_Follower );

		// At 15 a second from distance 0, thirty steps cover about 15, which is past block 0's
		// length of 10, so the follower ends on block 1.
		Host.Step( 30 );

		Assert.Same( lo_Generator.PathElementsObjects[1], lo_Follower.GetPath() );
		Assert.InRange( lo_Object.transform.position.z, 14.0f, 16.0f );
		// The body stays one unit to the right of the follower's spline position.
		Assert.True( ( lo_Object.transform.position - lo_Follower.GetCurrentPosition() - Vector3.right ).magnitude < 1e-3f );
	}
}
