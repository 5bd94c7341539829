// TEMPORARY: stands for ToxicityChallengeGameManager until its file compiles (being brought in); deleted then.
public class ToxicityChallengeGameManager : GameManager
{
	public static new ToxicityChallengeGameManager Instance { get { return null; } }

	public void RestartLevel(bool full)
	{
	}

	public int GetScoreForStar(int star)
	{
		return 0;
	}
}
