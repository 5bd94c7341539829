using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]

public class DoorClient : MonoBehaviour {
	
	private NavMeshAgent navMeshAgent;

	void Start()
	{
		navMeshAgent = GetComponent<NavMeshAgent>(); // get
	}

	/// <summary>
	/// True when the agent's position and its sampled path point lie on opposite sides of the plane
	/// (xyz normal, w offset).
	/// </summary>
	public bool PassingThrough(Vector4 plane)
	{
		NavMeshHit navMeshHit;
		
		// get path should be updated by the navmesh agent, so we should always handle up-to-date information
		
		// 2.5f looks good
        navMeshAgent.SamplePathPosition(-1, 2.5f, out navMeshHit);

		// if there is no path (or it isn't found yet, we should skip the check)
		if(navMeshHit.distance == 0.0f)
			return false;

		// the sample path position method returns information in the navMeshHit
		Vector3 currentPoint = navMeshHit.position;
		Vector3 currentPos = transform.position;
		
		// check the sign of the path with respect to the plane
		float currentDist = Vector3.Dot(currentPoint, plane) + plane.w;
		// Dot with the xyz part plus w gives a signed side value. Only the sign matters here.
		float behindDist = Vector3.Dot(currentPos, plane) + plane.w;
		
		// detected cross by plane
		if(currentDist * behindDist < 0)
		{
			return true;
		}
		
		return false;
	}
}
