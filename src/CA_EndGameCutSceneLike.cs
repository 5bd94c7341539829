/*
 * Plays every tween in _tweens forward when the window opens and in reverse when it closes.
 */
using UnityEngine;

public class CA_EndGameCutSceneLike : UIWindow {

	
	public System.Collections.Generic.List<UITweener> _tweens = new System.Collections.Generic.List<UITweener>();
	
	public override bool IsTransitionFinished()
	{
		// The transition counts as finished only when no tween is still enabled; an empty list
		// counts as finished.
		bool anyEnabled=false;
		foreach (UITweener tween in _tweens)
		{
			anyEnabled = anyEnabled || tween.enabled;
		}
		return !anyEnabled;
	}
	
	public override void Open()
	{
		base.Open();
		foreach (UITweener tween in _tweens)
		{
			tween.Play(true);
		}
	}
	
	public override void Close()
	{
		base.Close();
		foreach (UITweener tween in _tweens)
		{
			tween.Play(false);
		}
	}
}
