/*
 * After a random delay between the min and max times, raises one randomly chosen IdleBreak
 * animator bool for a single frame, then re-arms the delay. Start must run first because it
 * creates the timer and caches the Animator.
 */
using UnityEngine;

public class IdleBreakController : MonoBehaviour 
{
    public float			MinTimeForIdleBreak = 5f;
    public float			MaxTimeForIdleBreak = 15f;
	public int				NumIdleBreaksOnCharacterAnim = 3;

	private int				_idleBreak			= 1; 
    private Animator		_animator			= null;
    private Timer			_idleBreakTimer		= null;


	protected void Start()
	{
		_idleBreakTimer = new Timer(Random.Range(MinTimeForIdleBreak, MaxTimeForIdleBreak));

		_animator = GetComponent<Animator> ();
	}


	protected void Update()
	{
		// Returning before the tick freezes the delay while the game is paused.
		if (GameFlowManager.IsPaused ())
		{
			return;
		}

        _idleBreakTimer.Update(Time.deltaTime);


        if (_idleBreakTimer.IsDone())
        {
            _idleBreakTimer.Start(Random.Range(MinTimeForIdleBreak, MaxTimeForIdleBreak));
            // The integer Random.Range excludes its maximum, so with 3 breaks the result is 1 to
            // 3.
            _idleBreak = Random.Range(0, NumIdleBreaksOnCharacterAnim) + 1;
            _animator.SetBool("IdleBreak" + _idleBreak.ToString(), true);

			if (GameManager.SelectedCharacter == GameManager.Characters.Mike && _idleBreak == 3) 
			{
				ManagerSingleton<AudioManager>.Instance.GetAudioGroup("SFX.UI.MainMenu.CharacterIdle").Play();
			}
        }
        else
        {
            // Clears the bool raised on the previous frame. The trigger therefore lasts one frame,
            // and a break number of 1 is cleared every frame before the first break.
            _animator.SetBool("IdleBreak" + _idleBreak.ToString(), false);
        }
    }
}
