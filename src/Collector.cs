/*
 * Handles trigger contact with collectables and tracks at most one timed powerup, reporting events
 * through four optional delegate fields. OnTriggerEnter decides whether a contact counts as
 * collected, and a timed powerup begins through StartPowerup, which arms the shared timer. Update
 * advances that timer each frame while not paused and calls EndCurrentPowerup when it finishes.
 * EndCurrentPowerup clears the type, stops the timer and unpauses. Reset, run from Awake, restores
 * the no-powerup, unpaused state without touching the timer.
 */
using System;
using UnityEngine;

public class Collector : MonoBehaviour
{
	public delegate void DelegateOnCollect(Collectable collectable);
	public delegate void DelegateOnPowerupStart(PowerupType powerup);
	public delegate void DelegateOnPowerupStop(PowerupType powerup);
	public delegate void DelegateOnPowerupPause(PowerupType powerup, bool pause);

	public DelegateOnCollect OnCollectDelegate;
	public DelegateOnPowerupStart OnPowerupStartDelegate;
	public DelegateOnPowerupStop OnPowerupStopDelegate;
	public DelegateOnPowerupPause OnPowerupPauseDelegate;

	private PowerupType _activePowerupType;
	private Timer _activePowerupTimer = new Timer();
	private bool _pause;

	public PowerupType ActivePowerupType
	{ 
		get { return _activePowerupType; }
		private set { _activePowerupType = value; }
	}

	/// <summary>
	/// The Active powerup timer. Useful for powerup core programs to display timer.
	/// </summary>
	public Timer ActivePowerupTimer
	{
		get { return _activePowerupTimer; }
	}

	public bool Paused
	{
		get { return _pause; }
	}

	private void Awake()
	{
		Reset();
	}

	public void Reset()
	{
		ActivePowerupType = PowerupType.None;
		_pause = false;
	}

	private void OnTriggerEnter(Collider other)
	{
		Collectable collectable = Sellaria_Collider.GetComponentFromCollider<Collectable>(other);
		// Contacts with an already collected item are ignored, so touching it again cannot fire
		// OnCollectDelegate twice.
		if(collectable != null && !collectable.IsCollected)
		{
			bool collected = false;
			Powerup powerup = Sellaria_Collider.GetComponentFromCollider<Powerup>(other);
			if(powerup != null)
			{
				// A positive duration means a timed powerup. It is collected only when none is
				// active, and otherwise it stays in the level untouched.
				if(powerup.Duration > 0.0f) //not an instant powerup
				{
					if(ActivePowerupType == PowerupType.None)
					{
						// Don't collect this powerup if I already have one
						collected = true;
						StartPowerup(powerup.Type, powerup.Duration);
					}
				}
				else //instant powerup
				{
					collected = true;
				}
			}
			else //normal collectable
			{
				collected = true;
			}

			if (collected)
			{
				collectable.Collect();
				if(OnCollectDelegate != null)
				{
					OnCollectDelegate(collectable);
				}
			}
		}
	}

	private void Update()
	{
		// The timer ticks only while unpaused and running. IsDone is checked again after the tick
		// so the powerup ends in the same frame its time runs out.
		if(!_pause && !_activePowerupTimer.IsDone())
		{
			_activePowerupTimer.Update(Time.deltaTime);
			if(_activePowerupTimer.IsDone())
			{
				EndCurrentPowerup();
			}
		}
	}

	public void Pause(bool pause)
	{
		// The call is ignored when nothing changes or no powerup is active, so the pause delegate
		// fires only on real transitions.
		if(pause != _pause && ActivePowerupType != PowerupType.None)
		{
			_pause = pause;
			if(OnPowerupPauseDelegate != null)
			{
				OnPowerupPauseDelegate(ActivePowerupType, pause);
			}
		}
	}
	
	public void StartPowerup(PowerupType powerupType, float duration)
	{
		// No check for an active powerup is made here. OnTriggerEnter and HackPowerup make that
		// check before calling.
		_activePowerupTimer.Start(duration);
		ActivePowerupType = powerupType;
		
		if(OnPowerupStartDelegate != null)
		{
			OnPowerupStartDelegate(ActivePowerupType);
		}
	}

	public void EndCurrentPowerup()
	{
		// The type is kept before clearing so the stop delegate receives the powerup that just
		// ended.
		PowerupType previousPowerup = ActivePowerupType;
		ActivePowerupType = PowerupType.None;
		_activePowerupTimer.Stop();
		_pause = false;
		
		if(OnPowerupStopDelegate != null)
		{
			OnPowerupStopDelegate(previousPowerup);
		}
	}
	
	public void EndPowerup(PowerupType powerupType)
	{
		if(powerupType == ActivePowerupType)
		{
			EndCurrentPowerup();
		}
	}
	
	public void HackPowerup(PowerupType powerupType)
	{
		if(ActivePowerupType == PowerupType.None)
		{
			// Starts the type's default duration from Powerup.GetPowerupDuration, but only when no
			// powerup is active.
			StartPowerup(powerupType, Powerup.GetPowerupDuration(powerupType));
		}
	}
}
