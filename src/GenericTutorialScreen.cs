using UnityEngine;

/// <summary>
/// A tutorial window: while it is showing the HUD's pause button is off. Opening it runs its
/// enter step, closing it its exit step, and the game coming back from a pause while it shows runs
/// its pause step.
/// </summary>
public abstract class GenericTutorialScreen : UIWindow
{
	private bool _wasPaused;

	protected virtual void ProcessOnEnter()
	{
	}

	protected virtual void ProcessOnExit()
	{
	}

	protected virtual void ProcessOnPause()
	{
	}

	protected virtual void DisableHUD()
	{
	}

	protected virtual void EnableHUD()
	{
	}

	public override void Open()
	{
		bool lb_WasClosed = IsClosedOrClosing;

		base.Open();

		if (lb_WasClosed)
		{
			_wasPaused = GameFlowManager.IsPaused();
			DisableHUD();
			ProcessOnEnter();
		}
	}

	public override void Close()
	{
		bool lb_WasOpen = !IsClosedOrClosing;

		base.Close();

		if (lb_WasOpen)
		{
			EnableHUD();
			ProcessOnExit();
		}
	}

	protected override void Update()
	{
		base.Update();

		bool lb_IsPaused = GameFlowManager.IsPaused();
		if (_wasPaused && !lb_IsPaused && !IsClosedOrClosing)
		{
			ProcessOnPause();
		}
		_wasPaused = lb_IsPaused;
	}
}
