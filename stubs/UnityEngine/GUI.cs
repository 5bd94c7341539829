// Engine stand-in: immediate-mode GUI draws nothing, so no button is ever pressed.
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button( Rect position, string text )
		{
			return false;
		}
	}
}
