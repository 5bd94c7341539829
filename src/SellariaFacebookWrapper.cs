/*
 * Runs Facebook operations on Android as ordered lists of commands. Each FB_Command subscribes to
 * plugin events in Enable, starts work in Execute and reports through Success, Fail or Cancel.
 * FB_CommandList.Execute is a coroutine that runs its commands in turn, waiting frame by frame for
 * each report, stops at the first failure or cancel, then calls the completion delegate. The
 * static constructor initializes the plugin, tracks publish permissions whenever a session opens,
 * and builds the four shared lists exposed by the properties. _userId and the permission flags are
 * static state shared by the commands.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class SellariaFacebookWrapper
{
	public delegate void ExecutionCompleteDelegate();

	const string kAppID 		= "YOUR_FACEBOOK_APP_ID";
	const string kAppSecret 	= "YOUR_FACEBOOK_APP_SECRET";
	const float kf_TimeOut		= 5f;
	
	/// <summary>
	/// The outcome flags and _error belong to the list, so one list tracks one running command at a
	/// time.
	/// </summary>
	public class FB_CommandList
	{
		public List<FB_Command> _commandList;
		
		bool _success;
		bool _fail;
		bool _cancel;
		
		string _error;
		
		public FB_CommandList(FB_Command[] commandList)
		{
			_commandList = new List<FB_Command>(commandList);
		}
		
		public IEnumerator Execute(ExecutionCompleteDelegate executionCompleteDelegate)
		{
			Debug.Log("////////////////////////////\n");
			Debug.Log("////////////////////////////\n");
			Debug.Log("\n");
			Debug.Log("START EXECUTING FACEBOOK COMMANDS\n");
			Debug.Log("\n");
			
			foreach(FB_Command currentCommand in _commandList)
			{
				// Flags are cleared before Start so a report left over from the previous command
				// cannot end this command's wait.
				_success = false;
				_fail = false;
				_cancel = false;

				// Start attaches the callbacks and event handlers before Execute, because Execute
				// may report synchronously, as Login does when a session is already valid.
				currentCommand.Start(OnSuccess, OnFail, OnCancel);
				
				Debug.Log("**********************************\n");
				Debug.Log("\n");
				Debug.Log(string.Format( "FB_COMMAND Execute {0}\n", currentCommand.GetType() ));
				
				currentCommand.Execute();

				// Checked once per frame; the loop has no timeout, so a command that never reports
				// keeps the coroutine waiting.
				while(_success == false && _fail == false && _cancel == false)
				{
					yield return new WaitForEndOfFrame();
				}
				
				// Stop detaches the callbacks and plugin handlers before the outcome is examined.
				currentCommand.Stop();
				
				// A failure shows its error in an alert when it has text and skips all remaining
				// commands; a cancel skips them silently.
				if(_fail == true)
				{
					Debug.Log( string.Format( "!!!FB_COMMAND {0} FAILED with error{1}\n", currentCommand.GetType(), _error));
					if(string.IsNullOrEmpty(_error) == false)
					{
						EtceteraAndroid.showAlert("Facebook Error", _error ,"ok");
					}
					break;
				}
				else if(_cancel == true)
				{
					Debug.Log( string.Format( "!!!FB_COMMAND {0} was CANCELLED\n", currentCommand.GetType()));
					break;
				}
				
				Debug.Log("\n");
				Debug.Log("**********************************\n");
			}
			
			Debug.Log("\n");
			Debug.Log("DONE EXECUTING FACEBOOK COMMANDS\n");
			Debug.Log("\n");
			Debug.Log("////////////////////////////\n");
			Debug.Log("////////////////////////////\n");
			
			// Called after success, failure or cancel alike and given no result; the caller must
			// pass a non-null delegate.
			executionCompleteDelegate ();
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
		protected void OnCancel()
		{
			_cancel = true;
		}
	}
	
	/// <summary>
	/// Base for one step. Success, Fail and Cancel invoke the attached delegates without null
	/// checks, so they must be raised between Start and Stop; Stop clears the success and fail
	/// delegates but not the cancel one.
	/// </summary>
	public abstract	class FB_Command
	{
		public delegate void OnSuccessDelegate();
		public delegate void OnFailDelegate(string error);
		public delegate void OnCancelDelegate();
		
		public OnSuccessDelegate	AttachedOnSuccessDelegate;
		public OnFailDelegate		AttachedOnFailDelegate;
		public OnCancelDelegate		AttachedOnCancelDelegate;
		
		public abstract void Execute();
		
		protected virtual void Success()
		{
			Debug.Log("FACEBOOK COMMAND SUCCESS\n");

			AttachedOnSuccessDelegate();
		}
		protected virtual void Fail(string error)
		{
			Debug.Log("FACEBOOK COMMAND FAIL\n");
			
			AttachedOnFailDelegate(error);
		}
		protected virtual void Cancel()
		{
			Debug.Log("FACEBOOK COMMAND CANCELLED\n");
			
			AttachedOnCancelDelegate();
		}
		
		protected abstract void Enable();

		protected abstract void Disable();
		
		public void Start(OnSuccessDelegate onSuccessDelegate, OnFailDelegate onFailDelegate, OnCancelDelegate onCancelDelegate)
		{
			AttachedOnSuccessDelegate = onSuccessDelegate;
			AttachedOnFailDelegate = onFailDelegate;
			AttachedOnCancelDelegate = onCancelDelegate;

			Enable();
		}
		
		public void Stop()
		{
			AttachedOnSuccessDelegate = null;
			AttachedOnFailDelegate = null;

			Disable();
		}
	}
	
	

	public class FB_Command_Login : FB_Command
	{
		public FB_Command_Login()
		{
		}
		
		public override void Execute()
		{
			// A valid session succeeds at once; otherwise login runs and the outcome arrives
			// through the events subscribed in Enable.
			if(isSessionValid())
			{
				Success();
			}
			else
			{
				FacebookAndroid.login();
			}
		}

		protected override void Enable()
		{
			// The static constructor's permission handler was subscribed earlier, so it updates
			// the permission flags before Success is raised from this event.
			FacebookManager.sessionOpenedEvent += Success;
			FacebookManager.loginFailedEvent += Fail;
			FacebookManager.loginCancelledEvent += Cancel;
		}

		protected override void Disable()
		{
			FacebookManager.sessionOpenedEvent -= Success;
			FacebookManager.loginFailedEvent -= Fail;
			FacebookManager.loginCancelledEvent -= Cancel;
		}
	}
	
	public class FB_Command_ReauthorizeWithPublishPermissions : FB_Command
	{
		public FB_Command_ReauthorizeWithPublishPermissions ()
		{
		}

		public override void Execute ()
		{
			// Both flags come only from the session-opened handler, so they reflect the
			// permissions held when the session last opened.
			if(_hasPublishPermission && _hasPublishActions)
			{
				Success();
			}
			else
			{
				string[] publishPermissions = new string[] { "publish_actions", "publish_stream" };
				// Asks for both publish permissions with a friends-only default audience.
				FacebookAndroid.reauthorizeWithPublishPermissions( publishPermissions, FacebookSessionDefaultAudience.Friends );
			}
		}

		protected override void Enable()
		{
			FacebookManager.reauthorizationFailedEvent += Fail;
			FacebookManager.reauthorizationSucceededEvent += Success;
			FacebookManager.reauthorizationCancelledEvent += Cancel;
		}

		protected override void Disable()
		{
			FacebookManager.reauthorizationFailedEvent -= Fail;
			FacebookManager.reauthorizationSucceededEvent -= Success;
			FacebookManager.reauthorizationCancelledEvent -= Cancel;
		}
	}

	
	public class FB_Command_GetAppAccessToken : FB_Command
	{
		public FB_Command_GetAppAccessToken ()
		{
		}

		public override void Execute()
		{
			// The outcome comes from the callback; a null or empty token fails, and the token is
			// not kept. Enable and Disable stay empty because no plugin events are involved.
			Facebook.instance.getAppAccessToken( kAppID, kAppSecret, (string token) =>
			{
				Debug.Log( "app access token retrieved" );
				if(string.IsNullOrEmpty(token))
				{
					Fail("Token is null");
				}
				else
				{
					Success();
				}
			});
		}
		
		protected override void Enable()
		{
		}

		protected override void Disable()
		{
		}
	}
	
	public class FB_Command_GetUserID : FB_Command
	{
		public FB_Command_GetUserID ()
		{
		}

		public override void Execute()
		{
			Facebook.instance.graphRequest( "me", HTTPVerb.GET, (string error, object obj) => {
				
				// Either an error or a missing result fails with a message that the list shows in
				// an alert.
				if( error != null || obj == null )
				{
					Fail("Unable to access Facebook, please go to Settings and reconnect");
				} else {
					
					Hashtable dict = obj as Hashtable;
					
					// Stores the id in the shared static _userId for later commands.
					_userId = dict["id"].ToString();
					
					Debug.Log( "me Graph Request finished: " );
					Utils.logObject( dict );
					
					if(string.IsNullOrEmpty(_userId))
					{
						Fail("error");
					}
					else
					{
						Success();
					}
				}
			});
		}
		
		protected override void Enable()
		{
		}

		protected override void Disable()
		{
		}
	}
	
	public class FB_Command_PostScore : FB_Command
	{
		public static string Title;
		public static string Message;
		public static string Link;
		public System.Action<string, object> _handler;

		public FB_Command_PostScore ()
		{
			_handler = new System.Action<string, object>(this.Handle);

		}
		
		public void Handle(string error, object result)
		{
			if( error != null )
			{
				Debug.LogError( error );
			} else {
				Utils.logObject( result );
			}
		}
		
		/// <summary>
		/// The dialog uses the static Title, Message and Link, which must be set beforehand;
		/// Success is reported as soon as the dialog is opened, not when the user finishes it.
		/// </summary>
		public override void Execute()
		{
			int score = GameData.Instance.CurrentRunData.TotalScore;
			string gameName = GameManager.GetMinigameName(GameManager.CurrentMinigame);

			Dictionary<string, string> dict = new Dictionary<string, string>(){
				{ "link", Link },
				{ "name", Title },
				{ "description", Message }
			};
			
			FacebookAndroid.showDialog("stream.publish", dict);
			Success();
		}
		
		protected override void Enable()
		{
		}

		protected override void Disable()
		{
		}
	}

    public class FB_Command_TestPostScore : FB_Command
    {
       

        public System.Action<string, object> _handler;

		public FB_Command_TestPostScore ()
		{
			_handler = new System.Action<string, object>(this.Handle);
		}
		
		/// <summary>
		/// Only logs; the command's outcome is reported by Execute, not here.
		/// </summary>
		public void Handle(string error, object result)
		{
			if( error != null )
			{
				Debug.LogError( error );
			} else {
				Utils.logObject( result );
			}
		}
		
		public override void Execute()
		{
			int score = 100;
			string gameName = "Catch Belnono";

			Dictionary<string, string> dict = new Dictionary<string, string>(){
				{ "link", "http://www.facebook.com/SampleGamePage" },
				{ "redirect_uri", "http://www.facebook.com/SampleGamePage" },
				{ "name", "Highscore" },
				{ "description", "I just got a score of " + score.ToString () + " in " + gameName + "! Can you beat my highscore?" }
			};
			
			FacebookAndroid.showDialog("stream publish", dict);
			// Like the real post, success is reported right after the dialog opens.
			Success();
		}
		
		protected override void Enable()
		{
		}

		protected override void Disable()
		{
		}
	}
	
	
	public class FB_Command_PostMessage : FB_Command
	{
		public System.Action<string, object> _handler;

		public FB_Command_PostMessage ()
		{
			_handler = new System.Action<string, object>(this.Handle);
		}
		
		public void Handle(string error, object result)
		{
			if( error != null )
			{
				Debug.LogError( error );
			} else {
				Utils.logObject( result );
			}
		}
		
		public override void Execute()
		{
			Debug.Log( string.Format( "postScore _userId:{0}\n", _userId) );
			
			// Posts a fixed text; Handle only logs the result, and nothing here raises Success or
			// Fail.
			Facebook.instance.postMessage("message", Handle);
		}
		
		protected override void Enable()
		{
		}

		protected override void Disable()
		{
		}
	}
	
	public class FB_Command_ShowDialog : FB_Command
	{
		public System.Action<string, object> _handler;

		public FB_Command_ShowDialog ()
		{
			_handler = new System.Action<string, object>(this.Handle);
		}
		
		public void Handle(string error, object result)
		{
			if( error != null )
			{
				Debug.LogError( error );
			} else {
				Utils.logObject( result );
			}
		}
		
		public override void Execute()
		{
			Dictionary<string, string> dict = new Dictionary<string, string>(){
				{ "link", "https://developers.facebook.com/docs/reference/dialogs/" },
				{ "redirect_uri", "http://www.facebook.com/SampleGamePage" },
				{ "name", "Highscore" },
				{ "caption", "the caption for the image is here" },
				{ "description", "I just got a highscore" }
			};
			
			// Opens a dialog with fixed parameters and reports success immediately.
			FacebookAndroid.showDialog("stream publish", dict);
			Success();
		}
		
		protected override void Enable()
		{
		}

		protected override void Disable()
		{
		}
	}

	/// <summary>
	/// Each list is built once and reused on every read, so the same command objects run again on
	/// each execution.
	/// </summary>
	static FB_CommandList _commandLogin;
	static FB_CommandList _commandLoginAndAuthorizePublish;
	static FB_CommandList _commandPostScore;

	public static FB_CommandList CommandLogin
	{
		get
		{
			return _commandLogin;
		}
	}

	public static FB_CommandList CommandLoginAndAuthorizePublish
	{
		get
		{
			return _commandLoginAndAuthorizePublish;
		}
	}

	public static FB_CommandList CommandPostScore
	{
		get
		{
			return _commandPostScore;
		}
	}

	static FB_CommandList _testCommandPostScore;

	public static FB_CommandList TestCommandPostScore
	{
		get
		{
			return _testCommandPostScore;
		}
	}

	/// <summary>
	/// Written by FB_Command_GetUserID and read by FB_Command_PostMessage for logging.
	/// </summary>
	static string _userId = string.Empty;

	static bool 	_hasPublishPermission;
	static bool		_hasPublishActions;

	/// <summary>
	/// Runs once, before the first use of a static member, such as reading a list property or
	/// calling isSessionValid.
	/// </summary>
	static SellariaFacebookWrapper()
	{
		Debug.Log( "SellariaFacebookWrapper static constructor\n" );
		FacebookAndroid.init( true );
		Debug.Log( "FacebookAndroid.init()\n" );

		FacebookManager.sessionOpenedEvent += () =>
		{
			// Re-read on every session open, so a new session refreshes both flags.
			_hasPublishPermission = FacebookAndroid.getSessionPermissions().Contains( "publish_stream" );
			_hasPublishActions = FacebookAndroid.getSessionPermissions().Contains( "publish_actions" );

			Debug.Log( string.Format( "_hasPublishPermission {0}\n", _hasPublishPermission ));
			Debug.Log( string.Format( "_hasPublishActions {0}\n", _hasPublishActions ));
		};
		
		
		_commandLogin = new FB_CommandList(new FB_Command[]{
			new FB_Command_Login(),
		});
		
		// Login, app token, user id and publish permission, in that order; a later list adds a
		// posting step after the same four.
		_commandLoginAndAuthorizePublish = new FB_CommandList(new FB_Command[]{
			new FB_Command_Login(),
			new FB_Command_GetAppAccessToken(),
			new FB_Command_GetUserID(),
			new FB_Command_ReauthorizeWithPublishPermissions(),
		});
		
		_commandPostScore = new FB_CommandList(new FB_Command[] {
			new FB_Command_Login(),
			new FB_Command_GetAppAccessToken(),
			new FB_Command_GetUserID(),
			new FB_Command_ReauthorizeWithPublishPermissions(),
			new FB_Command_PostScore()
		} );
		
		_testCommandPostScore = new FB_CommandList(new FB_Command[] {
			new FB_Command_Login(),
			new FB_Command_GetAppAccessToken(),
			new FB_Command_GetUserID(),
			new FB_Command_ReauthorizeWithPublishPermissions(),
			new FB_Command_TestPostScore()
		} );
	}
	
	public static bool isSessionValid()
	{
		return FacebookAndroid.isSessionValid();
	}
	
	public static void Logout()
	{
		FacebookAndroid.logout();
	}
}
