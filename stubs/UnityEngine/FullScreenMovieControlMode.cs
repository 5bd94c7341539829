// Engine stand-in: how a player may control a full-screen movie (Handheld.PlayFullScreenMovie).
namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		Full = 0,
		Minimal = 1,
		CancelOnInput = 2,
		Hidden = 3
	}
}
