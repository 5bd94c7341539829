/*
 * Relays Android headphone plug and unplug broadcasts to C# delegates. Start creates a Java
 * receiver and registers it with the current activity, passing this GameObject's name and the two
 * handler method names so the Java side can call back; OnDestroy unregisters it.
 */
using UnityEngine;

public class AudioRouteChange : MonoBehaviour 
{
	public delegate void AudioRouteChangeDelegate();
	public AudioRouteChangeDelegate mo_OnAudioDevicePluggedInMethod;
	public AudioRouteChangeDelegate mo_OnAudioDeviceUnpluggedMethod;

	private AndroidJavaObject mHeadphoneReceiver;
	
	void Start()
	{
		if( UnityEngine.Debug.isDebugBuild )
		{
			UnityEngine.Debug.Log("AudioRouteChange - creating \'HeadphoneBroadcastReceiver\' instance");
		}

		// JAVA
		mHeadphoneReceiver = new AndroidJavaObject ("com.sellaria.headphonedetection.HeadphoneBroadcastReceiver");

		if( UnityEngine.Debug.isDebugBuild )
		{
			UnityEngine.Debug.Log("AudioRouteChange - registering with \'RegisterReceive\'");
		}
		
		// JAVA
		mHeadphoneReceiver.Call("RegisterReceiver", AndroidUtils.GetAndroidActivity(), this.name, "OnAudioDevicePluggedIn", "OnAudioDeviceUnplugged");
	}

	void Update()
	{

	}
	
	void OnDestroy()
	{
		if(mHeadphoneReceiver != null)
		{
			// JAVA
		 	mHeadphoneReceiver.Call("UnregisterReceiver", AndroidUtils.GetAndroidActivity());
		}
	}
	
	/// <summary>
	/// This method's name is passed as a string in Start, so renaming it breaks the callback; the
	/// string argument is ignored, and nothing runs unless a delegate is assigned.
	/// </summary>
	void OnAudioDevicePluggedIn(string asz_Empty)
	{	
		if(mo_OnAudioDevicePluggedInMethod != null)
		{	mo_OnAudioDevicePluggedInMethod();	}
	}
	
	void OnAudioDeviceUnplugged(string asz_Empty)
	{
		if(mo_OnAudioDeviceUnpluggedMethod != null)
		{	mo_OnAudioDeviceUnpluggedMethod();	}
	}
}
