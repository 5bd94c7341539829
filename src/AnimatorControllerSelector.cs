/*
 * Switches this object's Animator between runtime controllers listed by type. Awake caches the
 * Animator and then selects StartingType, and later assignments to the AnimatorController property
 * swap the controller.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class AnimatorControllerSelector : MonoBehaviour
{
	public enum AnimatorType
	{
		Idle,
		LoseIdle,
		VictoryIdle,
		ChaseBelnono,
		Toxicity,
	}

	[System.Serializable]
	public class AnimatorInfo
	{
		public AnimatorType Type;
		public RuntimeAnimatorController Controller;
	}

	public AnimatorType StartingType;
	public List<AnimatorInfo> Animators;

	private Animator _cachedAnimator;

	private int _currentAnimatorControllerIndex;
	public AnimatorType AnimatorController
	{
		get
		{
			// The getter reads the stored index, which is 0 until a matching type is set, so it
			// needs a non-empty list.
			return Animators[_currentAnimatorControllerIndex].Type;
		}

		set
		{
			// FindIndex takes the first entry with that type, so later duplicates are never
			// chosen. A missing type leaves both the index and the controller unchanged.
			int typeIndex = Animators.FindIndex(x => x.Type == value);
			if(typeIndex != -1)
			{
				_currentAnimatorControllerIndex = typeIndex;
				_cachedAnimator.runtimeAnimatorController = Animators[typeIndex].Controller;
			}
		}
	}

	void Awake()
	{
		_cachedAnimator = GetComponent<Animator>();
		// The Animator is cached on the line above because the setter uses it.
		AnimatorController = StartingType;
	}
}
