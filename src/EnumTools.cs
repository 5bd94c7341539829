/// <summary>
/// Bit mask tests on flag values stored as ints.
/// </summary>
public static class EnumTools
{
	/// <summary>
	/// True when the two masks share at least one bit.
	/// </summary>
	public static bool MaskOverlap( this int ai_Mask, int ai_Other )
	{
		return ( ai_Mask & ai_Other ) != 0;
	}

	/// <summary>
	/// True when every bit of test is set in mask (for a single bit, whether mask has it).
	/// </summary>
	public static bool TestMask( int ai_Mask, int ai_Test )
	{
		return ( ai_Mask & ai_Test ) == ai_Test;
	}
}
