/// <summary>
/// Plain per-level record with public fields and a parameterless constructor; the full constructor
/// copies every value, including the zone distances.
/// </summary>
public class TCLevelData
{
	public float GameTime;
	public float MainCharacterTopSpeed;
	public int ScoreForOneStar;
	public int ScoreForTwoStar;
	public int ScoreForThreeStar;
	public float[] DistanceToTravelPerZone;

	public TCLevelData()
	{
	}

	public TCLevelData(float gameTime, float mainCharacterTopSpeed, int scoreForOneStar, int scoreForTwoStar, int scoreForThreeStar, float[] distanceToTravelPerZone)
	{
		GameTime				= gameTime;
		MainCharacterTopSpeed	= mainCharacterTopSpeed;
		ScoreForOneStar			= scoreForOneStar;
		ScoreForTwoStar			= scoreForTwoStar;
		ScoreForThreeStar		= scoreForThreeStar;

		// Copies into a new array so later edits to the caller's array don't reach this object; a
		// null argument throws at Length.
		DistanceToTravelPerZone = new float[distanceToTravelPerZone.Length];
		for (int i = 0; i < distanceToTravelPerZone.Length; i++)
		{
			DistanceToTravelPerZone[i] = distanceToTravelPerZone[i];
		}
	}
}
