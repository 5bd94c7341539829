using UnityEngine;

/// <summary>
/// The events of type T that an object can receive through its Sellaria_EventReceiver; an event
/// sent during a frame is seen by checks during the next one.
/// </summary>
public class Sellaria_EventList<T> : MonoBehaviour where T : System.Enum
{
	private EventHandler<T> mo_Events = new EventHandler<T>();

	public void SendEvent( T ae_Event )
	{
		mo_Events.SendEvent( ae_Event );
	}

	public bool CheckEvent( T ae_Event )
	{
		return mo_Events.CheckEvent( ae_Event );
	}

	void LateUpdate()
	{
		mo_Events.ReceiveEvents();
	}
}
