/*
 * Moves the camera toward the target's position plus offset, with a dead zone on each axis. An
 * axis moves only when its gap exceeds the matching mv3_StartFollowDistance component, at a speed
 * that grows with the excess. The new position is then clamped to whichever camera boundaries are
 * enabled.
 */
using UnityEngine;


public class Camera_Follow : Sellaria_Camera
{
	public Sellaria_GameObject	mo_TargetObject;
	private Vector3			mv3_TargetPosition;

	/// <summary>
	/// Per-axis dead-zone sizes. No movement happens on an axis while the gap on it is at most this
	/// value.
	/// </summary>
	public Vector3			mv3_StartFollowDistance	= new Vector3(1.5f,2,1);
	/// <summary>
	/// These three are the quadratic, linear and constant terms of the speed, in units per second,
	/// as a function of the distance beyond the dead zone.
	/// </summary>
	public float			mf_FollowSpeed_Quadratic	= 0.5f;
	public float			mf_FollowSpeed_Linear		= 0.75f;
	public float			mf_FollowSpeed_Constant	= 0;
    public Transform mo_FollowDirection;

    public Sellaria_GameObject GetTargetObject() { return mo_TargetObject; }
	public void SetTargetObject(Sellaria_GameObject ao_TargetObject) { mo_TargetObject	= ao_TargetObject; }
	
	private Vector3 GetTargetPosition()	{ return mv3_TargetPosition; }
	private void SetTargetPosition(Vector3 av3_TargetPosition) {mv3_TargetPosition	= av3_TargetPosition;}

	protected void LateUpdate()
	{
		if(GetTargetObject() != null)
		{
			Vector3 v3_TargetPosition	= GetTargetObject().GetPosition() + this.GetOffset();
			Vector3 v3_MovementDistance = new Vector3(v3_TargetPosition.x - this.GetPosition().x,
													  v3_TargetPosition.y - this.GetPosition().y,
													  v3_TargetPosition.z - this.GetPosition().z);
			Vector3 v3_MoveDirection	= Vector3.zero;
			
			//Calculate Movement in X Direction
			float f_DistanceToTravelInX	= Mathf.Max(0, Mathf.Abs(v3_MovementDistance.x) - mv3_StartFollowDistance.x);
			// This is the excess beyond the dead zone. For example, a gap of 3.5 on X with a dead
			// zone of 1.5 gives 2.
			if (f_DistanceToTravelInX > 0)
			{
                // With the defaults, an excess of 2 gives 0.5·4 + 0.75·2 + 0 = 3.5 units/s, about
                // 0.058 units per frame at 60 fps. The step is capped at the excess, so the camera
                // stops at the dead zone's edge instead of passing it. The sign follows the gap.
                v3_MoveDirection.x += Mathf.Min(f_DistanceToTravelInX, (mf_FollowSpeed_Quadratic * f_DistanceToTravelInX * f_DistanceToTravelInX + mf_FollowSpeed_Linear * f_DistanceToTravelInX + mf_FollowSpeed_Constant) * Time.deltaTime) * (v3_MovementDistance.x > 0 ? 1 : -1);
			}
			
			
			//Calculate Movement in Y Direction
			float f_DistanceToTravelInY	= Mathf.Max(0, Mathf.Abs(v3_MovementDistance.y) - mv3_StartFollowDistance.y);
			if (f_DistanceToTravelInY > 0)
			{
                v3_MoveDirection.y += Mathf.Min(f_DistanceToTravelInY, (mf_FollowSpeed_Quadratic * f_DistanceToTravelInY * f_DistanceToTravelInY + mf_FollowSpeed_Linear * f_DistanceToTravelInY + mf_FollowSpeed_Constant) * Time.deltaTime) * (v3_MovementDistance.y > 0 ? 1 : -1);
			}
			
			
			//Calculate Movement in Z Direction
			float f_DistanceToTravelInZ	= Mathf.Max(0, Mathf.Abs(v3_MovementDistance.z) - mv3_StartFollowDistance.z);
			if (f_DistanceToTravelInZ > 0)
			{
                v3_MoveDirection.z += Mathf.Min(f_DistanceToTravelInZ, (mf_FollowSpeed_Quadratic * f_DistanceToTravelInZ * f_DistanceToTravelInZ + mf_FollowSpeed_Linear * f_DistanceToTravelInZ + mf_FollowSpeed_Constant) * Time.deltaTime) * (v3_MovementDistance.z > 0 ? 1 : -1);
			}
			
			// The step is added to the camera's current position, so the camera lags behind the
			// target instead of snapping to it.
			Vector3 v3_OutPosition = GetPosition() + v3_MoveDirection;
			
			//Check Camera Boundaries have been passed
			if (GetCameraBoundaries().mb_YMinimum) v3_OutPosition.y = Mathf.Max(GetCameraBoundaries().mf_YMinimum, v3_OutPosition.y);
			// The minimum is applied before the maximum on each axis, so if both are enabled and
			// the minimum exceeds the maximum, the maximum wins.
			if (GetCameraBoundaries().mb_YMaximum) v3_OutPosition.y = Mathf.Min(GetCameraBoundaries().mf_YMaximum, v3_OutPosition.y);
			if (GetCameraBoundaries().mb_XMinimum) v3_OutPosition.x = Mathf.Max(GetCameraBoundaries().mf_XMinimum, v3_OutPosition.x);
			if (GetCameraBoundaries().mb_XMaximum) v3_OutPosition.x = Mathf.Min(GetCameraBoundaries().mf_XMaximum, v3_OutPosition.x);
			if (GetCameraBoundaries().mb_ZMinimum) v3_OutPosition.z = Mathf.Max(GetCameraBoundaries().mf_ZMinimum, v3_OutPosition.z);
			if (GetCameraBoundaries().mb_ZMaximum) v3_OutPosition.z = Mathf.Min(GetCameraBoundaries().mf_ZMaximum, v3_OutPosition.z);
			
			this.SetPosition(v3_OutPosition);
		}
	}
}
