/*
 * A touch zone with no behaviour beyond the base InputControl.
 */
using UnityEngine;

public class TouchPad : InputControl
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start ()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
