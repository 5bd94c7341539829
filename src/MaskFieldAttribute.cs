using System;
using UnityEngine;

/// <summary>
/// Editor only: draws an int field as a multiple choice of the flags of the given enum type (the
/// combined values listed or not) and stores the mask. It does nothing at run time.
/// </summary>
public class MaskFieldAttribute : PropertyAttribute
{
	public MaskFieldAttribute(Type enumType, bool showCombinedValues)
	{
	}
}
