/// <summary>
/// A set of up to 32 bit flags; Flags&lt;T&gt; names them with an enum whose values are bit indices.
/// </summary>
public class Flags
{
	protected uint mu_Flags;

	public void ClearAllFlags()
	{
		mu_Flags = 0;
	}
}

/// <summary>
/// Flags named by the enum T, each value of T being a bit index (0 to 31).
/// </summary>
public class Flags<T> : Flags where T : System.Enum
{
	public bool GetFlag( T ae_Flag )
	{
		return ( mu_Flags & Bit( ae_Flag ) ) != 0;
	}

	public void SetFlag( T ae_Flag )
	{
		mu_Flags |= Bit( ae_Flag );
	}

	public void ClearFlag( T ae_Flag )
	{
		mu_Flags &= ~Bit( ae_Flag );
	}

	private static uint Bit( T ae_Flag )
	{
		return 1u << System.Convert.ToInt32( ae_Flag );
	}
}
