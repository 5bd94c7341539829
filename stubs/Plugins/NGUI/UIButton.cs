// NGUI stand-in (2.x API): buttons. A button is enabled while its collider is, and shows its colour
// or a grey disabled colour on its widget. A click (the OnClick message UICamera sends) goes
// through UIButtonMessage to the target's function, or by its trigger the press or the release (the
// OnPress message); the UI camera finds clicks by their colliders, so a button whose collider is
// disabled gets none.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	private static readonly Color kDisabledColor = new Color( 0.5f, 0.5f, 0.5f, 1f );

	private UIWidget mWidget;
	private Color mDefaultColor;

	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col != null && col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if ( col != null && col.enabled != value )
			{
				col.enabled = value;
				UpdateColor( value, false );
			}
		}
	}

	// Nothing is animated, so the colour is set at once whether immediate or not.
	public void UpdateColor( bool shouldBeEnabled, bool immediate )
	{
		if ( mWidget == null )
		{
			mWidget = GetComponentInChildren<UIWidget>();
			if ( mWidget == null )
			{
				return;
			}
			mDefaultColor = mWidget.color;
		}
		mWidget.color = shouldBeEnabled ? mDefaultColor : kDisabledColor;
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	private void OnClick()
	{
		if ( trigger == Trigger.OnClick )
		{
			Send();
		}
	}

	private void OnPress( bool isPressed )
	{
		if ( trigger == ( isPressed ? Trigger.OnPress : Trigger.OnRelease ) )
		{
			Send();
		}
	}

	private void Send()
	{
		Collider lo_Collider = GetComponent<Collider>();
		if ( !string.IsNullOrEmpty( functionName ) && ( lo_Collider == null || lo_Collider.enabled ) )
		{
			( target != null ? target : gameObject ).SendMessage( functionName, gameObject );
		}
	}
}
