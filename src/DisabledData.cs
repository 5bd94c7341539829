/// <summary>
/// What the game falls back on when content can't be had (safe mode): the block the track generator
/// uses in place of one that failed to load. Nothing is set by default.
/// </summary>
public class DisabledData
{
	public static readonly DisabledData Default = new DisabledData();

	public PathComponent SafeModeBlockPrefab;
}
