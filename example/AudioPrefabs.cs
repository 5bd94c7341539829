// The host's part: the audio prefab that AudioManager loads from Resources ("AudioManager"). Below its root,
// one object per group of the dotted audio paths the game plays; each sample is an AudioDataSampleBehaviour
// on its group's object, whose AudioSourceRef is a source named after the sample, with a blank clip named after
// its dotted path (what `show` lists while it plays).
using UnityEngine;

public static class AudioPrefabs
{
	// Every literal audio path the game plays: group path, then sample name. A path that the game uses
	// as a group (GetAudioGroup) is followed by a sample of its own.
	private static readonly string[] kSamplePaths =
	{
		"Music.Menu.MU_MonsU_MainMenu",
		"Music.Game.Run.BackgroundMusic",
		"Music.Game.Toxicity.MU_MonsU_Toxicity",
		"Music.Game.Win.MU_MonsU_Victory_Jingle",
		"Music.Game.Lose.MU_MonsU_Fail_Jingle",
		"SFX.Game.Belnono.LandReaction",
		"SFX.Game.Belnono.RidingBelnonoScoreEffect",
		"SFX.Game.Belnono.SpeedBoost",
		"SFX.Game.Coin.pickup",
		"SFX.Game.Don.VO.Select.VO_Don_Select",
		"SFX.Game.Mike.VO.Select.VO_Mike_Select",
		"SFX.Game.Powerup.Pickup",
		"SFX.Game.Runner.Impact",
		"SFX.Game.Runner.Jump",
		"SFX.Game.Runner.LimbRun",
		"SFX.Game.Runner.LimbWalk",
		"SFX.Game.Runner.pickup",
		"SFX.Game.Runner.Run",
		"SFX.Game.Runner.Slide",
		"SFX.Game.Runner.VO.Intro",
		"SFX.Game.Runner.VO.Ride",
		"SFX.Game.ScareCard.Pickup",
		"SFX.Game.Squishie.VO.Select.VO_Squishie_Select",
		"SFX.Game.Sulley.VO.Select.VO_Sulley_Select",
		"SFX.Game.Toxicity.Urchin.Explode.Explode_01",
		"SFX.Game.Toxicity.Urchin.Inflate.Inflate_01",
		"SFX.Game.Toxicity.Urchin.LandFall",
		"SFX.Game.Toxicity.Urchin.SkyFall",
		"SFX.Game.Toxicity.Urchin.Sting.Sting_01",
		"SFX.Game.Voices.StartToxicity.VO_GVPL_08_Toxicity_Getset",
		"SFX.UI.GameManager.GotHim",
		"SFX.UI.GameManager.TimerOut",
		"SFX.UI.GameManager.TimerTick.PF_SFX_UI_Timer",
		"SFX.UI.MainMenu.CharacterIdle.CharacterIdle_01",
		"SFX.UI.MainMenu.CharacterIdle.CharacterIdle_02",
		"SFX.UI.Slider.Down",
		"SFX.UI.Slider.Slide",
		"SFX.UI.Slider.Up",
		"SFX.UI.Tally.HighScore",
		"SFX.UI.Tally.NumberFlip",
		"SFX.UI.Tally.StarPop",
		"SFX.UI.Tally.XPBar",
	};

	// Seconds each blank clip lasts.
	public const float kClipLength = 2.0f;

	public static void Register()
	{
		Host.Prefabs["AudioManager"] = Build;
	}

	private static Object Build()
	{
		GameObject lo_Root = new GameObject( "AudioManager" );
		foreach ( string lz_Path in kSamplePaths )
		{
			string[] lk_Names = lz_Path.Split( '.' );
			Transform lo_Group = lo_Root.transform;
			for ( int i = 0; i < lk_Names.Length - 1; i++ )
			{
				Transform lo_Child = lo_Group.Find( lk_Names[i] );
				if ( lo_Child == null )
				{
					lo_Child = new GameObject( lk_Names[i] ).transform;
					lo_Child.parent = lo_Group;
				}
				lo_Group = lo_Child;
			}

			// Music loops, but for the jingles.
			AudioSource lo_Ref = new GameObject( lk_Names[lk_Names.Length - 1] ).AddComponent<AudioSource>();
			lo_Ref.clip = new AudioClip( kClipLength ) { name = lz_Path };
			lo_Ref.loop = lz_Path.StartsWith( "Music." ) && !lz_Path.EndsWith( "_Jingle" );
			lo_Group.gameObject.AddComponent<AudioDataSampleBehaviour>().AudioSourceRef = lo_Ref;
		}
		return lo_Root;
	}
}
