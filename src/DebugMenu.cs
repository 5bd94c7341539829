/*
 * Debug controls that step the current character's level up or down by rewriting its cumulative
 * score to the value for the target level, capped at kMaxPlayerLevel and floored at 0, then
 * recomputing the level. The label refreshes each frame and shows the level plus one.
 */
using System.Linq;
using UnityEngine;

public class DebugMenu : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelLevel;
	
	private void Update()
	{
		Refresh();
	}
	
	public void IncreasePlayerLevel()
	{
		int level = Mathf.Min(GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1, GameManager.kMaxPlayerLevel);	
		GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore = GameManager.GetCumulativeScoreForLevel(level);
		GameData.Instance.RefreshLevel();
	}
	
	public void DecreasePlayerLevel()
	{
		int level = Mathf.Max(GameData.Instance.GetCurrentCharacterLevelProgression().Level - 1, 0);	
		GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore = GameManager.GetCumulativeScoreForLevel(level);
		GameData.Instance.RefreshLevel();
	}
	
	public void Refresh()
	{
		_labelLevel.text = (GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1).ToString();
	}
}
