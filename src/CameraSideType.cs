/// <summary>
/// Camera side choices; Last follows the three real sides.
/// </summary>
public enum CameraSideType
{
	Forward,
	Left,
	Right,
	Last
};
