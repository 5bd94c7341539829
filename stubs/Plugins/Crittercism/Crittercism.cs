// SDK stand-in: the Crittercism crash reporter. It starts, logs that it did, and reports nothing.
using UnityEngine;

public static class Crittercism
{
	public static void Init()
	{
		Debug.Log( "Crittercism: started (reports nothing)" );
	}
}
