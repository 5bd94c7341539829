// The namespace that GenericMovieMenu.cs imports. Nothing in it is used, so it holds only this empty class.
namespace gameshow.util
{
	internal static class GameshowUtil
	{
	}
}
