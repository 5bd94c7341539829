/*
 * Declares a generic interface to get a two-dimensional array value by index and set one, plus the
 * AnimationOrTween enums for play direction, enable and disable conditions and trigger events.
 */
using UnityEngine;

public interface ICanContainArray2D<ArrayT>
{
	ArrayT GetSerializableArray2D(int aIndex);
	void SetSerializableArray2D(ArrayT aArray);
}

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// The non-zero values match Direction: -1 pairs with Reverse and 1 with Forward.
	/// </summary>
	public enum DisableCondition
	{
		DoNotDisable = 0,
		DisableAfterReverse = -1,
		DisableAfterForward = 1,
	}

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
