/*
 * Wraps an Android Twitter plugin in a singleton that runs fixed chains of commands as coroutines:
 * login alone, or login then post. Each command listens to the plugin's success and fail events
 * between Start and Stop, and the chain waits frame by frame for one of them or a time-out. The
 * first failure shows a localized alert and ends the chain, and the caller's delegate then gets
 * the last command's result. Inputs such as the status text travel through static fields set just
 * before the chain starts.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SellariaTwitterWrapper : ManagerSingleton<SellariaTwitterWrapper>
{
	/// <summary>
	/// The error is null when success is true.
	/// </summary>
	public delegate void TwitterDelegate(bool success, string error);
	
	private class Twitter_CommandList
	{
		public List<Twitter_Command> _commandList;
		private bool _success = false;
		private bool _fail = false;
		private string _error;
		private bool _running = false;
		
		public Twitter_CommandList(Twitter_Command[] commandList)
		{
			_commandList = new List<Twitter_Command>(commandList);
		}
		
		public IEnumerator Execute(SellariaTwitterWrapper.TwitterDelegate twitterDelegate)
		{
			// A second run of the same list waits for the first, as both use its flags and commands.
			while(_running)
			{
				yield return new WaitForEndOfFrame();
			}
			_running = true;

			Debug.Log(string.Format("////////////////////////////\n"));
			Debug.Log(string.Format("////////////////////////////\n"));
			Debug.Log(string.Format("\n"));
			Debug.Log(string.Format("START EXECUTING TWITTER COMMANDS\n"));
			Debug.Log(string.Format("\n"));
			
			foreach(Twitter_Command currentCommand in _commandList)
			{
				// Flags are reset for each command, so an earlier command's result cannot end this
				// command's wait.
				_success = false;
				_fail = false;
				_error = null;
				float totalTime = 0.0f;
				
				// Handlers are attached before Execute because a command can report success inside
				// Execute itself, as login does when already logged in.
				currentCommand.Start(new Twitter_Command.OnSuccessDelegate(OnSuccess),
				                     new Twitter_Command.OnFailDelegate(OnFail));
				
				Debug.Log(string.Format("**********************************\n"));
				Debug.Log(string.Format("\n"));
				Debug.Log(string.Format("Twitter_Command Execute {0}\n", currentCommand.GetType()));

				currentCommand.Execute();
				// If the plugin raises neither event within the time-out (in game time, which stands
				// still while the plugin's dialog is in front), the command fails.
				while(!_success && !_fail)
				{
					yield return new WaitForEndOfFrame();
					// For example, with a 2-second time-out at 60 fps, about 120 frames pass
					// before the command fails.
					totalTime += Time.deltaTime;
					if(!_success && !_fail && totalTime > kf_TimeOut)
					{
						OnFail("Time out");
					}
				}

				// Unsubscribes from the plugin events and clears the handlers, so a callback
				// arriving after this point no longer reaches this list.
				currentCommand.Stop();
				
				if(_fail)
				{
				    Debug.Log(string.Format("!!!Twitter_Command {0} FAILED with error: {1}\n", currentCommand.GetType(), _error));

					bool hasFailed;
                    string title = SellariaLocalization.Instance.GetValue("TwitterStatusUpdateFailTitle", out hasFailed);
                    // The message depends on whether the chain contains a post command, not on
                    // which command failed. A login failure inside the post chain therefore shows
                    // the post message.
                    string message = SellariaLocalization.Instance.GetValue(_commandList.Exists(c => c is Twitter_Command_PostStatusUpdate) ? "TwitterStatusUpdateFail" : "TwitterLoginFail", out hasFailed);
                    string ok = SellariaLocalization.Instance.GetValue("Popup_ButtonOk", out hasFailed);
                    EtceteraAndroid.showAlert(title, message, ok);

                    // The remaining commands are skipped.
                    break;
				}

				Debug.Log(string.Format("\n"));
				Debug.Log(string.Format("**********************************\n"));
			}
			
			Debug.Log(string.Format("\n"));
			Debug.Log(string.Format("DONE EXECUTING TWITTER COMMANDS\n"));
			Debug.Log(string.Format("\n"));
			Debug.Log(string.Format("////////////////////////////\n"));
			Debug.Log(string.Format("////////////////////////////\n"));
			
			_running = false;
			// _running is cleared first, so the callback can start the same list again. The flags
			// hold only the last command run: a full run reports true with a null error.
			twitterDelegate(_success, _error);
		}
		
		protected void OnSuccess()
		{
			_success = true;
		}
		
		protected void OnFail(string error)
		{
			_fail = true;
			_error = error;					
		}
	}
	
	public abstract class Twitter_Command
	{
		public delegate void OnFailDelegate(string error);
		public delegate void OnSuccessDelegate();
		
		public OnSuccessDelegate AttachedOnSuccessDelegate;
		public OnFailDelegate AttachedOnFailDelegate;
		
		public abstract void Execute();
		
		protected virtual void Success()
		{
			Debug.Log(string.Format("TWITTER COMMAND SUCCESS\n"));
			// The handler is set only between Start and Stop.
			AttachedOnSuccessDelegate();
		}

		/// <summary>
		/// This overload fits the plugin's Action&lt;object&gt; request event, so it can be
		/// subscribed directly.
		/// </summary>
		protected virtual void Success(object obj)
		{
			Debug.Log(string.Format("TWITTER COMMAND SUCCESS\n"));
			AttachedOnSuccessDelegate();
		}


		protected virtual void Fail(string error)
		{
			Debug.Log(string.Format("TWITTER COMMAND FAIL\n"));
			AttachedOnFailDelegate(error);
		}
		
		protected abstract void Enable();
		protected abstract void Disable();
		
		public void Start(OnSuccessDelegate onSuccessDelegate, OnFailDelegate onFailDelegate)
		{
			AttachedOnSuccessDelegate = onSuccessDelegate;
			AttachedOnFailDelegate = onFailDelegate;
			Enable();
		}
		
		public void Stop()
		{
			AttachedOnSuccessDelegate = null;
			AttachedOnFailDelegate = null;
			Disable();
		}
	}
	
	public class Twitter_Command_Login : Twitter_Command
	{
		public static string _username;
		public static string _password;
		public static bool _loginWithOauth;

		public override void Execute ()
		{
			// When already logged in, success is reported at once without showing a dialog.
			if(TwitterAndroid.isLoggedIn())
			{
				Success();
			}
			else
			{
				TwitterAndroid.showLoginDialog();
			}
		}
		
		protected override void Enable()
		{
			TwitterAndroidManager.loginDidSucceedEvent += new Action<string>(Success);
			TwitterAndroidManager.loginDidFailEvent += new Action<string>(Fail);
		}
		
		protected override void Disable()
		{
			// A new delegate for the same instance method compares equal, so this removes the
			// handler that Enable added.
			TwitterAndroidManager.loginDidSucceedEvent -= new Action<string>(Success);
			TwitterAndroidManager.loginDidFailEvent -= new Action<string>(Fail);
		}
	}
	
	public class Twitter_Command_PostStatusUpdate : Twitter_Command
	{
		public static string _statusUpdate;

		public override void Execute ()
		{
			// The text is read only when this command runs, so the value set last by then is the
			// one posted.
			TwitterAndroid.postUpdate(_statusUpdate);			
		}
		
		protected override void Enable()
		{
			TwitterAndroidManager.requestSucceededEvent += new Action<object>(Success);
			TwitterAndroidManager.requestFailedEvent += new Action<string>(Fail);
		}
		
		protected override void Disable()
		{
			TwitterAndroidManager.requestSucceededEvent -= new Action<object>(Success);
			TwitterAndroidManager.requestFailedEvent -= new Action<string>(Fail);
		}
	}
	
	/// <summary>
	/// Seconds of game time a command may wait for a plugin event.
	/// </summary>
	private const float kf_TimeOut = 2.0f;

	private const string kConsumerKey = "YOUR_CONSUMER_KEY";
	private const string kConsumerSecret = "YOUR_CONSUMER_SECRET";

	/// <summary>
	/// Lists are shared statics, so a second call while one runs waits for it to end.
	/// </summary>
	static private Twitter_CommandList _commandLogin = null;
	static private Twitter_CommandList _commandPostStatusUpdate;
	static private bool _canUseTweetSheet;

	protected override void Awake()
	{
		base.Awake();
		
		TwitterAndroid.init(kConsumerKey, kConsumerSecret);

		_canUseTweetSheet = false;
            
		Debug.Log(string.Format("SellariaTwitterWrapper Init\n"));
		Debug.Log(string.Format("_canUseTweetSheet {0}\n", _canUseTweetSheet));

			// Both lists are built once and reused by every call.
			_commandLogin = new Twitter_CommandList(new Twitter_Command[]{new Twitter_Command_Login()});
		
			_commandPostStatusUpdate = new Twitter_CommandList(new Twitter_Command[]{new Twitter_Command_Login(),
			                                                                         new Twitter_Command_PostStatusUpdate()});
    }

	private void ExecuteCommandList(SellariaTwitterWrapper.Twitter_CommandList commandList, SellariaTwitterWrapper.TwitterDelegate onCompleteDelegate)
	{
		// The coroutine belongs to this component, so deactivating or destroying its GameObject
		// stops any chain in progress.
		StartCoroutine(commandList.Execute (onCompleteDelegate));
	}
	
	public bool IsLoggedIn()
	{
		return TwitterAndroid.isLoggedIn();
	}
	
	public void Login(string username, string password, SellariaTwitterWrapper.TwitterDelegate onCompleteDelegate)
	{
		Twitter_Command_Login._username = username;
		Twitter_Command_Login._password = password;
		Twitter_Command_Login._loginWithOauth = false;
		
		ExecuteCommandList(_commandLogin, onCompleteDelegate);
	}

	public void Login(SellariaTwitterWrapper.TwitterDelegate onCompleteDelegate)
	{
		Twitter_Command_Login._loginWithOauth = true;
		
		ExecuteCommandList(_commandLogin, onCompleteDelegate);		
	}
	
	public void Logout()
	{
		TwitterAndroid.logout();
		TwitterAndroid.init(kConsumerKey, kConsumerSecret);
	}
	
	public void PostStatusUpdate(string statusUpdate, SellariaTwitterWrapper.TwitterDelegate onCompleteDelegate)
	{
		Twitter_Command_Login._loginWithOauth = true;
		Twitter_Command_PostStatusUpdate._statusUpdate = statusUpdate;
		// The post chain logs in first, so posting works whether or not the user is already logged
		// in.
		ExecuteCommandList(_commandPostStatusUpdate, onCompleteDelegate);
		
	}
	
	public bool CanUseTweetSheet()
	{
        return false;
	}
}
