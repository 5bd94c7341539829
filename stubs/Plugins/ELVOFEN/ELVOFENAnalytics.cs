// SDK stand-in: the ELVOFEN analytics SDK. Nothing is sent anywhere: each event is recorded in memory and logged.
using System.Collections.Generic;
using UnityEngine;

public class ELVOFENParams
{
	public readonly string Key;
	public readonly string Value;

	public ELVOFENParams( string key, string value )
	{
		Key = key;
		Value = value;
	}
}

public class ELVOFENAnalytics
{
	private static ELVOFENAnalytics s_Instance;

	// The events logged so far, in order: the event's id and its parameters.
	public readonly List<KeyValuePair<string, List<ELVOFENParams>>> Events = new List<KeyValuePair<string, List<ELVOFENParams>>>();

	// The SDK starts on first use.
	public static ELVOFENAnalytics Instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = new ELVOFENAnalytics();
			}
			return s_Instance;
		}
	}

	public void LogEvent( string eventId, List<ELVOFENParams> parameters )
	{
		Events.Add( new KeyValuePair<string, List<ELVOFENParams>>( eventId, parameters ) );
		string lz_Text = "analytics " + eventId;
		foreach ( ELVOFENParams lo_Param in parameters )
		{
			lz_Text += " " + lo_Param.Key + "=" + lo_Param.Value;
		}
		Debug.Log( lz_Text );
	}
}
