// NGUI stand-in (2.x API): an atlas. There is no art, so it only keeps its replacement and its material.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] private UIAtlas mReplacement;

	// A reference atlas hands its widgets over to its replacement; an atlas never replaces itself.
	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = value == this ? null : value; }
	}

	public Material spriteMaterial { get; set; }
}
