using UnityEngine;

/// <summary>
/// Plays named legacy animations on a model. There is nothing to draw here, so it keeps the name of
/// the animation that plays.
/// </summary>
public class SellariaAnimation : MonoBehaviour
{
	private string msz_CurrentAnimation = string.Empty;

	public void PlayAnim(string asz_Name)
	{
		msz_CurrentAnimation = asz_Name;
	}
}
