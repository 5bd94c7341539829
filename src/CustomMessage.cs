/// <summary>
/// A value passed to another object for the rest of the frame; its manager clears it.
/// </summary>
public class CustomMessage<T>
{
	private T m_Value;

	public CustomMessage( CustomMessageManager ao_Manager )
	{
		ao_Manager.Register( Clear );
	}

	public void Set( T a_Value )
	{
		m_Value = a_Value;
	}

	public T Get()
	{
		return m_Value;
	}

	private void Clear()
	{
		m_Value = default( T );
	}
}
