// Engine stand-in: there is no navigation mesh, so an agent has no path and samples nothing.
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position;
		public float distance;
	}

	public class NavMeshAgent : Behaviour
	{
		// No path: the hit stays empty (distance 0) and nothing is found.
		public bool SamplePathPosition( int passableMask, float maxDistance, out NavMeshHit hit )
		{
			hit = new NavMeshHit();
			return false;
		}
	}
}
