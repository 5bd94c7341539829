using UnityEngine;

/// <summary>
/// Sends and checks an object's events, each on the Sellaria_EventList of the event's type on the
/// same object.
/// </summary>
public class Sellaria_EventReceiver : MonoBehaviour
{
	public void SendEvent<T>( T ae_Event ) where T : System.Enum
	{
		GetComponent<Sellaria_EventList<T>>().SendEvent( ae_Event );
	}

	public bool CheckEvent<T>( T ae_Event ) where T : System.Enum
	{
		return GetComponent<Sellaria_EventList<T>>().CheckEvent( ae_Event );
	}
}
