/// <summary>
/// Fourteen bit flags, the eight 2D ones plus backward and forward top, middle and bottom; eAll =
/// ~(~0 &lt;&lt; 14) sets bits 0 to 13, value 16383.
/// </summary>
public enum Direction3D
{
	eNone           = 0,
	eTopLeft        = 1 << 0,
	eTop            = 1 << 1,
	eTopRight       = 1 << 2,
	eLeft           = 1 << 3,
	eRight          = 1 << 4,
	eBottomLeft     = 1 << 5,
	eBottom         = 1 << 6,
	eBottomRight    = 1 << 7,
	eBackwardTop    = 1 << 8,
	eBackward       = 1 << 9,
	eBackwardBottom = 1 << 10,
	eForwardTop     = 1 << 11,
	eForward        = 1 << 12,
	eForwardBottom  = 1 << 13,
	eAll            = ~(~0 << 14)
}
