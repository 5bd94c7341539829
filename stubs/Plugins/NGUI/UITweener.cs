// NGUI stand-in (2.x API): tweens. An enabled tween runs once over its duration in game time, forward
// from its start or backward from its end; when it gets there it disables itself and raises onFinished.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished( UITweener tween );

	public float duration = 1f;
	public OnFinished onFinished;

	private float mFactor;
	private float mDirection = 1f;

	protected virtual void OnEnable()
	{
	}

	public void Play( bool forward )
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	// Back to the start of the direction it plays in.
	public void Reset()
	{
		mFactor = mDirection > 0f ? 0f : 1f;
		OnUpdate( mFactor );
	}

	private void Update()
	{
		mFactor += duration > 0f ? mDirection * Time.deltaTime / duration : mDirection;
		bool lb_Finished = mFactor >= 1f || mFactor <= 0f;
		mFactor = Mathf.Clamp01( mFactor );
		OnUpdate( mFactor );
		if ( lb_Finished )
		{
			enabled = false;
			if ( onFinished != null )
			{
				onFinished( this );
			}
		}
	}

	protected abstract void OnUpdate( float factor );
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	private Transform mTrans;

	public Transform cachedTransform
	{
		get
		{
			if ( mTrans == null )
			{
				mTrans = transform;
			}
			return mTrans;
		}
	}

	protected override void OnUpdate( float factor )
	{
		cachedTransform.localPosition = Vector3.Lerp( from, to, factor );
	}
}
