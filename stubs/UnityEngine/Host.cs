// Engine stand-in: the host API (not part of the engine's own API). The program that plays the engine's
// part registers scenes and prefabs here, feeds input, and steps frames of the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		// Builders of the scenes that Application.LoadLevel loads, by scene name.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		// Builders of the assets that Resources.Load finds, by path: prefabs (a GameObject built
		// in asset mode) and ScriptableObjects.
		public static readonly Dictionary<string, Func<Object>> Prefabs = new Dictionary<string, Func<Object>>();

		// Every exception a script threw inside the player loop (also logged, as the engine does).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		// Where Debug writes.
		public static TextWriter Log = Console.Error;

		// Simulated seconds each frame lasts.
		public static float TimeStep = 1.0f / 30.0f;

		// The folder Resources.Load reads text assets from.
		public static string ResourcesFolder = Path.Combine( AppContext.BaseDirectory, "Resources" );

		public static bool QuitRequested { get; internal set; }

		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> s_PendingActivation = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<Object> s_DestroyQueue = new List<Object>();
		private static readonly Dictionary<string, Object> s_LoadedAssets = new Dictionary<string, Object>();
		private static readonly Queue<InputFrame> s_Input = new Queue<InputFrame>();
		private static readonly Dictionary<(Type, string, bool), MethodInfo> s_Messages = new Dictionary<(Type, string, bool), MethodInfo>();
		private static int s_DeferDepth;
		internal static int s_AssetDepth;
		private static string s_PendingLevel;
		private static bool s_PendingAdditive;
		private static double s_FixedTime;

		private class InputFrame
		{
			public Touch[] Touches = new Touch[0];
			public KeyCode[] Down = new KeyCode[0];
			public KeyCode[] Up = new KeyCode[0];
		}

		// ----- Set-up -----

		// Destroys every object and puts time, input, settings and tables back to their start.
		public static void Reset()
		{
			// Again while an OnDestroy made new objects (a singleton reached while it was gone).
			while ( s_Objects.Exists( o => !o.m_Destroyed ) )
			{
				foreach ( GameObject lo_GameObject in s_Objects.ToArray() )
				{
					if ( !lo_GameObject.m_Destroyed && lo_GameObject.transform.parent == null )
					{
						Object.DestroyNow( lo_GameObject );
					}
				}
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_PendingActivation.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_LoadedAssets.Clear();
			s_Input.Clear();
			Scenes.Clear();
			Prefabs.Clear();
			Exceptions.Clear();
			s_DeferDepth = 0;
			s_AssetDepth = 0;
			s_PendingLevel = null;
			s_FixedTime = 0;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Screen.s_Width = 1136;
			Screen.s_Height = 640;
			Random.Reset( Random.DefaultSeed );
			Physics.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
		}

		public static string DataFolder
		{
			get { return Application.persistentDataPath; }
			set
			{
				Directory.CreateDirectory( value );
				Application.s_PersistentDataPath = value;
				PlayerPrefs.Reset();
			}
		}

		// Builds the named scene now, as Application.LoadLevel does at the end of a frame.
		public static void LoadScene( string name )
		{
			LoadSceneNow( name, false );
		}

		// ----- Input -----

		// A finger that goes down at 'from', moves to 'to' over 'frames' frames, and lifts there.
		public static void Swipe( Vector2 from, Vector2 to, int frames )
		{
			frames = Math.Max( frames, 1 );
			Vector2 lv2_Last = from;
			for ( int i = 0; i <= frames; i++ )
			{
				Vector2 lv2_Position = i == 0 ? from : Vector2.Lerp( from, to, (float)i / frames );
				TouchPhase le_Phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : lv2_Position == lv2_Last ? TouchPhase.Stationary : TouchPhase.Moved;
				Touch lo_Touch = new Touch( 0, lv2_Position, le_Phase, TimeStep );
				s_Input.Enqueue( new InputFrame { Touches = new Touch[] { lo_Touch } } );
				lv2_Last = lv2_Position;
			}
		}

		public static void Tap( Vector2 position )
		{
			Swipe( position, position, 1 );
		}

		// The key goes down and comes back up before the next frame, as a quick press does.
		public static void PressKey( KeyCode key )
		{
			s_Input.Enqueue( new InputFrame { Down = new KeyCode[] { key }, Up = new KeyCode[] { key } } );
		}

		public static void Tilt( Vector3 acceleration )
		{
			Input.s_Acceleration = acceleration;
		}

		// The device sends the game to the background (true) or back (false).
		public static void Pause( bool paused )
		{
			SendToAll( "OnApplicationPause", paused, true );
		}

		// The device loses (false) or finds (true) its internet connection.
		public static void SetOnline( bool online )
		{
			Application.s_InternetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		}

		internal static void SendToAll( string message, object argument, bool hasArgument )
		{
			foreach ( MonoBehaviour lo_Behaviour in s_Behaviours.ToArray() )
			{
				if ( IsRunning( lo_Behaviour ) )
				{
					CallMessage( lo_Behaviour, message, argument, hasArgument );
				}
			}
		}

		// The active objects at the top of the scene's hierarchy, in the order they were made.
		public static List<GameObject> ActiveRootObjects()
		{
			List<GameObject> lk_Roots = new List<GameObject>();
			foreach ( GameObject lo_GameObject in SceneObjects() )
			{
				if ( lo_GameObject.transform.parent == null && lo_GameObject.activeSelf )
				{
					lk_Roots.Add( lo_GameObject );
				}
			}
			return lk_Roots;
		}

		// ----- The player loop -----

		public static void Step( int frames = 1 )
		{
			for ( int i = 0; i < frames; i++ )
			{
				Frame();
			}
		}

		private static void Frame()
		{
			Time.BeginFrame( TimeStep );

			while ( s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6 && Time.fixedDeltaTime > 0 )
			{
				s_FixedTime += Time.fixedDeltaTime;
				Time.s_InFixedStep = true;
				RunStarts();
				Broadcast( "FixedUpdate" );
				// Coroutines waiting on WaitForFixedUpdate resume here, before the physics step of
				// the same fixed step, whereas Unity resumes them after its internal physics
				// update.
				RunCoroutines( Coroutine.Wait.FixedUpdate );
				Physics.Simulate( Time.fixedDeltaTime );
				Time.s_InFixedStep = false;
			}

			InputFrame lo_Input = s_Input.Count > 0 ? s_Input.Dequeue() : new InputFrame();
			Input.BeginFrame( lo_Input.Touches, lo_Input.Down, lo_Input.Up );

			RunStarts();
			Broadcast( "Update" );
			RunCoroutines( Coroutine.Wait.Frame );
			RunStarts();
			Broadcast( "LateUpdate" );
			RunCoroutines( Coroutine.Wait.EndOfFrame );

			// Objects destroyed during the frame go only after the end-of-frame coroutines above
			// have run, so those coroutines still see them, unlike Unity, which removes destroyed
			// objects before rendering and so before WaitForEndOfFrame resumes.
			foreach ( Object lo_Object in s_DestroyQueue.ToArray() )
			{
				Object.DestroyNow( lo_Object );
			}
			s_DestroyQueue.Clear();

			if ( s_PendingLevel != null )
			{
				string lz_Level = s_PendingLevel;
				s_PendingLevel = null;
				LoadSceneNow( lz_Level, s_PendingAdditive );
			}
		}

		private static void RunStarts()
		{
			foreach ( MonoBehaviour lo_Behaviour in s_Behaviours.ToArray() )
			{
				if ( !lo_Behaviour.m_Started && IsRunning( lo_Behaviour ) )
				{
					lo_Behaviour.m_Started = true;
					CallMessage( lo_Behaviour, "Start", null, false );
				}
			}
		}

		private static void Broadcast( string message )
		{
			foreach ( MonoBehaviour lo_Behaviour in s_Behaviours.ToArray() )
			{
				if ( lo_Behaviour.m_Started && IsRunning( lo_Behaviour ) )
				{
					CallMessage( lo_Behaviour, message, null, false );
				}
			}
		}

		private static bool IsRunning( MonoBehaviour behaviour )
		{
			return !behaviour.m_Destroyed && behaviour.m_Awoken && behaviour.m_Enabled && behaviour.gameObject.activeInHierarchy;
		}

		// ----- Objects -----

		internal static bool IsBuildingAsset
		{
			get { return s_AssetDepth > 0; }
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach ( GameObject lo_GameObject in s_Objects.ToArray() )
			{
				if ( !lo_GameObject.m_Destroyed )
				{
					yield return lo_GameObject;
				}
			}
		}

		internal static void Register( GameObject gameObject )
		{
			if ( !gameObject.m_IsAsset )
			{
				s_Objects.Add( gameObject );
			}
		}

		internal static void Unregister()
		{
			s_Objects.RemoveAll( o => o.m_Destroyed );
			s_Behaviours.RemoveAll( b => b.m_Destroyed );
		}

		internal static void ComponentCreated( MonoBehaviour behaviour )
		{
			if ( !behaviour.gameObject.m_IsAsset )
			{
				s_Behaviours.Add( behaviour );
			}
		}

		internal static void BeginDeferAwake()
		{
			s_DeferDepth++;
		}

		internal static void EndDeferAwake()
		{
			if ( --s_DeferDepth > 0 )
			{
				return;
			}
			MonoBehaviour[] lk_Pending = s_PendingActivation.ToArray();
			s_PendingActivation.Clear();
			foreach ( MonoBehaviour lo_Behaviour in lk_Pending )
			{
				if ( !lo_Behaviour.m_Destroyed && lo_Behaviour.gameObject.activeInHierarchy )
				{
					Activate( lo_Behaviour );
				}
			}
		}

		// Awake the first time the script's object is active, then OnEnable if the script is enabled.
		internal static void Activate( MonoBehaviour behaviour )
		{
			if ( behaviour.gameObject.m_IsAsset || behaviour.m_Destroyed )
			{
				return;
			}
			if ( s_DeferDepth > 0 )
			{
				if ( !s_PendingActivation.Contains( behaviour ) )
				{
					s_PendingActivation.Add( behaviour );
				}
				return;
			}
			if ( !behaviour.m_Awoken )
			{
				behaviour.m_Awoken = true;
				CallMessage( behaviour, "Awake", null, false );
			}
			if ( behaviour.m_Enabled && !behaviour.m_OnEnableCalled && !behaviour.m_Destroyed && behaviour.gameObject.activeInHierarchy )
			{
				behaviour.m_OnEnableCalled = true;
				CallMessage( behaviour, "OnEnable", null, false );
			}
		}

		// The script is disabled: OnDisable, its coroutines go on.
		internal static void Disable( MonoBehaviour behaviour )
		{
			if ( behaviour.m_OnEnableCalled )
			{
				behaviour.m_OnEnableCalled = false;
				CallMessage( behaviour, "OnDisable", null, false );
			}
		}

		// The script's object is deactivated or destroyed: OnDisable, and its coroutines stop.
		internal static void Deactivate( MonoBehaviour behaviour )
		{
			Disable( behaviour );
			foreach ( Coroutine lo_Coroutine in s_Coroutines.ToArray() )
			{
				if ( lo_Coroutine.m_Owner == behaviour )
				{
					lo_Coroutine.m_Done = true;
					s_Coroutines.Remove( lo_Coroutine );
				}
			}
		}

		internal static void QueueDestroy( Object obj )
		{
			if ( obj != null && !s_DestroyQueue.Contains( obj ) )
			{
				s_DestroyQueue.Add( obj );
			}
		}

		internal static Object LoadAsset( string path )
		{
			Object lo_Asset;
			if ( s_LoadedAssets.TryGetValue( path, out lo_Asset ) && lo_Asset != null )
			{
				return lo_Asset;
			}
			Func<Object> lo_Builder;
			if ( !Prefabs.TryGetValue( path, out lo_Builder ) )
			{
				return null;
			}
			s_AssetDepth++;
			try
			{
				lo_Asset = lo_Builder();
			}
			finally
			{
				s_AssetDepth--;
			}
			if ( lo_Asset != null && lo_Asset.name == "" )
			{
				lo_Asset.name = path.Substring( path.LastIndexOf( '/' ) + 1 );
			}
			s_LoadedAssets[path] = lo_Asset;
			return lo_Asset;
		}

		// ----- Scenes -----

		internal static void RequestLoadLevel( string name, bool additive )
		{
			s_PendingLevel = name;
			s_PendingAdditive = additive;
		}

		internal static bool IsLoadingLevel
		{
			get { return s_PendingLevel != null; }
		}

		private static void LoadSceneNow( string name, bool additive )
		{
			Action lo_Builder;
			if ( !Scenes.TryGetValue( name, out lo_Builder ) )
			{
				Debug.LogError( "Level '" + name + "' couldn't be loaded because it is not in the host's scene table." );
				return;
			}
			if ( !additive )
			{
				foreach ( GameObject lo_GameObject in SceneObjects() )
				{
					if ( lo_GameObject.transform.parent == null && !lo_GameObject.m_DontDestroyOnLoad )
					{
						Object.DestroyNow( lo_GameObject );
					}
				}
				Application.s_LoadedLevelName = name;
			}
			BeginDeferAwake();
			try
			{
				lo_Builder();
			}
			finally
			{
				EndDeferAwake();
			}
		}

		// ----- Messages and coroutines -----

		// Calls a script's method by name, public or not, as the engine sends its messages. A method
		// that returns IEnumerator runs as a coroutine. Exceptions are logged and kept, not thrown.
		internal static void CallMessage( MonoBehaviour behaviour, string name, object argument, bool hasArgument )
		{
			MethodInfo lo_Method = FindMessage( behaviour.GetType(), name, hasArgument );
			if ( lo_Method == null )
			{
				return;
			}
			try
			{
				object lo_Result = lo_Method.Invoke( behaviour, lo_Method.GetParameters().Length == 1 ? new object[] { argument } : null );
				if ( lo_Result is IEnumerator )
				{
					StartCoroutine( behaviour, (IEnumerator)lo_Result );
				}
			}
			catch ( TargetInvocationException e )
			{
				Report( e.InnerException );
			}
		}

		private static MethodInfo FindMessage( Type type, string name, bool hasArgument )
		{
			(Type, string, bool) lk_Key = ( type, name, hasArgument );
			MethodInfo lo_Found;
			if ( s_Messages.TryGetValue( lk_Key, out lo_Found ) )
			{
				return lo_Found;
			}
			for ( Type lo_Type = type; lo_Found == null && lo_Type != typeof( MonoBehaviour ) && lo_Type != null; lo_Type = lo_Type.BaseType )
			{
				foreach ( MethodInfo lo_Method in lo_Type.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					int li_Count = lo_Method.GetParameters().Length;
					if ( lo_Method.Name == name && !lo_Method.IsGenericMethodDefinition && ( li_Count == 0 || ( hasArgument && li_Count == 1 ) ) )
					{
						lo_Found = lo_Method;
						if ( li_Count == ( hasArgument ? 1 : 0 ) )
						{
							break;
						}
					}
				}
			}
			s_Messages[lk_Key] = lo_Found;
			return lo_Found;
		}

		internal static void Report( Exception e )
		{
			Exceptions.Add( e );
			Debug.LogException( e );
		}

		internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator routine )
		{
			if ( routine == null )
			{
				throw new NullReferenceException( "routine is null" );
			}
			if ( !owner.gameObject.activeInHierarchy )
			{
				Debug.LogError( "Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!" );
				return null;
			}
			Coroutine lo_Coroutine = new Coroutine( owner, routine );
			s_Coroutines.Add( lo_Coroutine );
			Advance( lo_Coroutine );
			return lo_Coroutine;
		}

		// Runs the coroutine to its next yield and records what it waits for.
		private static void Advance( Coroutine coroutine )
		{
			if ( coroutine.m_Done )
			{
				return;
			}
			bool lb_More;
			try
			{
				lb_More = coroutine.m_Owner != null && coroutine.m_Routine.MoveNext();
			}
			catch ( Exception e )
			{
				Report( e );
				lb_More = false;
			}
			if ( !lb_More )
			{
				Finish( coroutine );
				return;
			}

			object lo_Yield = coroutine.m_Routine.Current;
			if ( lo_Yield is IEnumerator )
			{
				lo_Yield = StartCoroutine( coroutine.m_Owner, (IEnumerator)lo_Yield );
			}
			if ( lo_Yield is WaitForSeconds )
			{
				coroutine.m_Wait = Coroutine.Wait.Seconds;
				coroutine.m_ResumeTime = Time.time + ( (WaitForSeconds)lo_Yield ).m_Seconds;
			}
			else if ( lo_Yield is WaitForFixedUpdate )
			{
				coroutine.m_Wait = Coroutine.Wait.FixedUpdate;
			}
			else if ( lo_Yield is WaitForEndOfFrame )
			{
				coroutine.m_Wait = Coroutine.Wait.EndOfFrame;
			}
			else if ( lo_Yield is Coroutine && !( (Coroutine)lo_Yield ).m_Done )
			{
				coroutine.m_Wait = Coroutine.Wait.Child;
				( (Coroutine)lo_Yield ).m_Parent = coroutine;
			}
			else if ( lo_Yield is YieldInstruction && !( lo_Yield is Coroutine ) )
			{
				coroutine.m_Wait = Coroutine.Wait.Instruction;
				coroutine.m_Instruction = (YieldInstruction)lo_Yield;
			}
			else
			{
				coroutine.m_Wait = Coroutine.Wait.Frame;
				coroutine.m_ResumeFrame = Time.s_FrameCount + 1;
			}
		}

		private static void Finish( Coroutine coroutine )
		{
			coroutine.m_Done = true;
			s_Coroutines.Remove( coroutine );
			Coroutine lo_Parent = coroutine.m_Parent;
			if ( lo_Parent != null && !lo_Parent.m_Done && lo_Parent.m_Wait == Coroutine.Wait.Child )
			{
				Advance( lo_Parent );
			}
		}

		private static void RunCoroutines( Coroutine.Wait phase )
		{
			foreach ( Coroutine lo_Coroutine in s_Coroutines.ToArray() )
			{
				if ( lo_Coroutine.m_Done )
				{
					continue;
				}
				bool lb_Resume;
				switch ( lo_Coroutine.m_Wait )
				{
					case Coroutine.Wait.Frame:
						lb_Resume = phase == Coroutine.Wait.Frame && Time.s_FrameCount >= lo_Coroutine.m_ResumeFrame;
						break;
					case Coroutine.Wait.Seconds:
						lb_Resume = phase == Coroutine.Wait.Frame && Time.time >= lo_Coroutine.m_ResumeTime;
						break;
					case Coroutine.Wait.Instruction:
						lb_Resume = phase == Coroutine.Wait.Frame && !lo_Coroutine.m_Instruction.KeepWaiting;
						break;
					default:
						lb_Resume = phase == lo_Coroutine.m_Wait;
						break;
				}
				if ( lb_Resume )
				{
					Advance( lo_Coroutine );
				}
			}
		}
	}
}
