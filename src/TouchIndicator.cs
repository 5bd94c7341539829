/*
 * Places particle emitters at the screen positions of touches assigned to the InputController
 * itself, one emitter per touch in order, and turns the rest off. It needs a Camera on the same
 * object and does nothing while the game is paused.
 */
using UnityEngine;


public class TouchIndicator : MonoBehaviour
{
	private Camera mo_camera;
	public ParticleEmitter mo_touchIndicatorEffect;

	public ParticleEmitter[] mto_touchIndicatorEffects;
	
	void Start () {
		mo_camera = GetComponent<Camera>();
		DebugTools.Assert( mo_camera != null, string.Format("Side Scrolling camera \"{0}\" Has no main camera\n", gameObject.name) );
	}
	
	void Update () {
		if (GameFlowManager.IsPaused())
		{
			return;
		}

		int i=0;
		foreach( ParticleEmitter lo_Emitter in mto_touchIndicatorEffects )
		{
			if( InputController.GetInstance().AssignedTouches != null && i < InputController.GetInstance().AssignedTouches.Count )
			{
				Vector2 lv2_TouchPosition = InputController.GetInstance().AssignedTouches[i].GetTouchInfo().GetPosition();
				
				Vector3 lv3_pointToProjectToWorld = mo_camera.ScreenToWorldPoint(lv2_TouchPosition);
				lv3_pointToProjectToWorld.z = 75;
				lo_Emitter.transform.position = lv3_pointToProjectToWorld;
				lo_Emitter.emit = true;
				// i advances only for emitters in use, so emitter n shows assigned touch n.
				++i;
			}
			else
			{
				lo_Emitter.emit = false;
			}
		}
	}
}
