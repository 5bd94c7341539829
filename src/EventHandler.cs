using System.Collections.Generic;

/// <summary>
/// One-frame events: an event sent during a frame can be checked from the next ReceiveEvents until
/// the one after.
/// </summary>
public class EventHandler<T>
{
	private HashSet<T> mo_SentEvents = new HashSet<T>();
	private HashSet<T> mo_ReceivedEvents = new HashSet<T>();

	public void SendEvent( T ae_Event )
	{
		mo_SentEvents.Add( ae_Event );
	}

	public bool CheckEvent( T ae_Event )
	{
		return mo_ReceivedEvents.Contains( ae_Event );
	}

	public void ReceiveEvents()
	{
		HashSet<T> lo_Received = mo_ReceivedEvents;
		mo_ReceivedEvents = mo_SentEvents;
		mo_SentEvents = lo_Received;
		mo_SentEvents.Clear();
	}
}
