// The stand-ins' own helper, no SDK's: what a real plug-in's native side sends the game as a message (a log-in's
// answer, a purchase's, a download's end) reaches the game on a later frame, never inside the call that asked.
// Send keeps the answer; the object it makes delivers it on the next frame.
using System;
using System.Collections;
using UnityEngine;

public class PluginMessages : MonoBehaviour
{
	private static PluginMessages s_Instance;

	internal static void Send( Action answer )
	{
		if ( s_Instance == null )
		{
			s_Instance = new GameObject( "PluginMessages" ).AddComponent<PluginMessages>();
			DontDestroyOnLoad( s_Instance.gameObject );
		}
		s_Instance.StartCoroutine( Deliver( answer ) );
	}

	private static IEnumerator Deliver( Action answer )
	{
		yield return null;
		answer();
	}
}
