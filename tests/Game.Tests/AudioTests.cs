using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AudioTests
{
	/// <summary>
	/// The menu music node path, used by both the volume test and the stop-all test.
	/// </summary>
	private const string kMenuMusic = "Music.Menu.MU_MonsU_MainMenu";

	// The host with the game's audio prefab, and the audio manager the boot splash makes.
	private static AudioManager ResetHost()
	{
		Host.Reset();
		// Each call makes a new folder, so anything one test writes there is not seen by the next.
		Host.DataFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		AudioPrefabs.Register();
		ManagerSingleton<AudioManager>.Instantiate();
		return ManagerSingleton<AudioManager>.Instance;
	}

	private static AudioSource SourceOf( AudioManager manager, string path )
	{
		// An unknown path gives a null node, so the member access then throws
		// NullReferenceException. A node of another type makes the cast throw
		// InvalidCastException.
		return ( (AudioDataSample)manager.GetAudioNode( path ) ).Default2DAudioSource;
	}

	private static AudioSample MakeAudioSample( string path )
	{
		AudioSample lo_Sample = new GameObject( "Sound" ).AddComponent<AudioSample>();
		lo_Sample.Path = path;
		return lo_Sample;
	}

	[Fact]
	public void PlayingADottedPathPlaysThatNodeForItsClipAndAnUnknownPathPlaysNothing()
	{
		AudioManager lo_Manager = ResetHost();

		lo_Manager.GetAudioNode( "SFX.UI.Tally.StarPop" ).Play();
		Host.Step();
		Assert.True( SourceOf( lo_Manager, "SFX.UI.Tally.StarPop" ).isPlaying );
		Assert.True( lo_Manager.IsSoundPlaying() );
		Assert.False( lo_Manager.GetAudioNode( "SFX.UI.Tally.XPBar" ).IsPlaying() );
		// The int cast rounds down. Together with the frame stepped above, the total still covers
		// the clip's whole length.
		Host.Step( (int)( AudioPrefabs.kClipLength / Host.TimeStep ) );
		Assert.False( lo_Manager.GetAudioNode( "SFX.UI.Tally.StarPop" ).IsPlaying() );

		// An unknown path gives no node. An AudioSample set to that path plays nothing, and the
		// final assertion checks that it raised nothing into Host.Exceptions.
		Assert.Null( lo_Manager.GetAudioNode( "SFX.UI.Tally.NoSuchSound" ) );
		AudioSample lo_Unknown = MakeAudioSample( "SFX.UI.Tally.NoSuchSound" );
		lo_Unknown.Play();
		Host.Step();
		Assert.False( lo_Unknown.IsPlaying() );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void TheSettingsVolumeScalesThePlayingMusicAndPausingTheManagerPausesIt()
	{
		AudioManager lo_Manager = ResetHost();
		lo_Manager.PlayMusic( kMenuMusic, false, false );
		Host.Step( 10 );
		AudioSource lo_Source = SourceOf( lo_Manager, kMenuMusic );
		// The third argument compares to 3 decimal places.
		Assert.Equal( 1.0f, lo_Source.volume, 3 );

		// The SFX factor changes too. The assertion below shows that the music source follows only
		// the music factor.
		lo_Manager.MusicVolumeFactorForSettings = 0.5f;
		lo_Manager.SFXVolumeFactorForSettings = 0.2f;
		Assert.Equal( 0.5f, lo_Source.volume, 3 );

		lo_Manager.PauseAudioManager( true );
		// The time is kept so that the check after resuming shows playback continuing from where
		// it paused rather than restarting.
		float lf_Time = lo_Source.time;
		Host.Step( 10 );
		Assert.True( lo_Manager.IsPaused );
		Assert.False( lo_Source.isPlaying );
		lo_Manager.PauseAudioManager( false );
		Assert.True( lo_Source.isPlaying );
		Assert.Equal( lf_Time, lo_Source.time, 3 );
	}

	[Fact]
	public void AnAudioSampleFadesInAndOutOverFrames()
	{
		AudioManager lo_Manager = ResetHost();
		AudioSample lo_Sample = MakeAudioSample( "SFX.UI.Tally.XPBar" );

		// Part way through the fade, the volume is only checked against bounds. By 35 frames the
		// fade must be complete at full volume.
		lo_Sample.FadeIn( 0.0f, 1.0f );
		Host.Step( 15 );
		Assert.True( lo_Sample.Source.isPlaying );
		Assert.InRange( lo_Sample.Source.volume, 0.3f, 0.7f );
		Host.Step( 20 );
		Assert.Equal( 1.0f, lo_Sample.Source.volume, 3 );

		// The volume is checked against loose bounds part way through again. Then, 20 frames after
		// the fade began, the sample must be silent and stopped.
		lo_Sample.FadeOut( 0.5f );
		Host.Step( 5 );
		Assert.InRange( lo_Sample.Source.volume, 0.4f, 0.9f );
		Host.Step( 15 );
		Assert.Equal( 0.0f, lo_Sample.Source.volume, 3 );
		Assert.False( lo_Sample.IsPlaying() );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void QueuedMusicStartsWhenTheJingleEnds()
	{
		AudioManager lo_Manager = ResetHost();
		lo_Manager.PlayMusic( "Music.Game.Win.MU_MonsU_Victory_Jingle", true, false );
		// The background music is queued behind the jingle. It must stay silent while the jingle
		// plays and start once the jingle ends.
		lo_Manager.QueueMusic( "Music.Game.Run.BackgroundMusic" );

		Host.Step( 30 );
		Assert.True( lo_Manager.GetAudioNode( "Music.Game.Win.MU_MonsU_Victory_Jingle" ).IsPlaying() );
		Assert.False( lo_Manager.GetAudioNode( "Music.Game.Run.BackgroundMusic" ).IsPlaying() );
		Host.Step( (int)( AudioPrefabs.kClipLength / Host.TimeStep ) );
		Assert.False( lo_Manager.GetAudioNode( "Music.Game.Win.MU_MonsU_Victory_Jingle" ).IsPlaying() );
		Assert.True( lo_Manager.GetAudioNode( "Music.Game.Run.BackgroundMusic" ).IsPlaying() );
	}

	[Fact]
	public void StopAllSoundsStopsTheSoundsAndALaterOneShotIsHeard()
	{
		AudioManager lo_Manager = ResetHost();
		AudioSample lo_Group = MakeAudioSample( "SFX.UI.MainMenu.CharacterIdle" );
		// Four rounds show that stopping can be repeated. Each round also shows that StopAllSounds
		// leaves the music playing.
		for ( int i = 0; i < 4; i++ )
		{
			lo_Group.Play();
			lo_Manager.GetAudioNode( "SFX.UI.Tally.NumberFlip" ).Play();
			lo_Manager.PlayMusic( kMenuMusic, false, false );
			Host.Step();

			lo_Manager.StopAllSounds();
			Assert.False( lo_Group.IsPlaying() );
			Assert.False( lo_Manager.IsSoundPlaying() );
			Assert.True( lo_Manager.GetAudioNode( kMenuMusic ).IsPlaying() );
		}

		// After the repeated stops, a one-shot must still come out at full volume.
		lo_Manager.GetAudioNode( "SFX.UI.Tally.NumberFlip" ).PlayOneShot();
		Assert.Equal( 1.0f, SourceOf( lo_Manager, "SFX.UI.Tally.NumberFlip" ).volume, 3 );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void AControllerSoundPlaysAtItsPitchAndIsDestroyedWhenItsClipEnds()
	{
		ResetHost();
		GameObject lo_Prefab = new GameObject( "Roar", typeof( SoundScript ) );
		lo_Prefab.GetComponent<AudioSource>().clip = new AudioClip( 1.0f );
		SoundController lo_Controller = new GameObject( "Monster" ).AddComponent<SoundController>();
		lo_Controller.Sounds.Add( new SoundController.SoundClip { Name = "Roar", Clip = lo_Prefab } );

		lo_Controller.PlaySound( "Roar", lo_Controller.transform, 0, true, 1.5f );
		AudioSource lo_Sound = lo_Controller.GetComponentInChildren<AudioSource>();
		Assert.True( lo_Sound.isPlaying );
		Assert.Equal( 1.5f, lo_Sound.pitch, 3 );
		Host.Step( 20 );
		// These checks use the engine Object's == overload, which reports a destroyed object as
		// null. The C# reference itself is still set.
		Assert.True( lo_Sound != null );
		Host.Step( 20 );
		Assert.True( lo_Sound == null );
		Assert.Empty( Host.Exceptions );
	}
}
