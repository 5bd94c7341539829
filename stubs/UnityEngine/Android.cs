// Engine stand-in: the Java bridge of an Android build. There is no Java here: objects can be made, and
// calls on them do nothing and return nothing.

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject( string className, params object[] args )
		{
		}

		public void Call( string methodName, params object[] args )
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass( string className ) : base( className )
		{
		}

		public FieldType GetStatic<FieldType>( string fieldName )
		{
			return default( FieldType );
		}
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread()
		{
			return 0;
		}
	}
}
