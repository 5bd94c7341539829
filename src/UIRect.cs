/*
 * Gives a widget a pivot-aligned rectangle: LocalSize and Alignment set the size and pivot. Every
 * setter recomputes the cached local edges from the pivot offsets, and the world edges by
 * transforming two corners through the object's transform. The cache is refreshed only by those
 * setters, Awake and OnDrawGizmos, so the World values reflect the transform as of the last of
 * those calls. The gizmo draws the world outline and an invisible local-space cube for scene
 * selection.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Rect")]
[System.Serializable]
public class UIRect : UIWidget
{
    [SerializeField] private Vector2 m_Size = Vector2.zero;

	[SerializeField] private Pivot m_Alignment;
    public Vector2 LocalSize { get { return m_Size; } set { m_Size = value; UpdateCache(); } }
    public float LocalWidth { get { return m_Size.x; } set { m_Size = new Vector2(value, m_Size.y); UpdateCache(); } }
	public float LocalHeight { get { return m_Size.y; } set { m_Size = new Vector2(m_Size.x, value); UpdateCache(); } }
    public Pivot Alignment { get { return m_Alignment; } set { m_Alignment = value; UpdateCache(); } }

    public float WorldLeft { get { return m_WorldLeft; } }
    public float WorldRight { get { return m_WorldRight; } }
    public float WorldTop { get { return m_WorldTop; } }
    public float WorldBottom { get { return m_WorldBottom; } }
    public float WorldWidth { get { return m_WorldWidth; } }
    public float WorldHeight { get { return m_WorldHeight; } }

	// Cached values
	private float m_WorldLeft = 0;
	private float m_WorldRight = 0;
	private float m_WorldTop = 0;
	private float m_WorldBottom = 0;
	private float m_WorldWidth = 0;
	private float m_WorldHeight = 0;
	private float m_LocalLeft = 0;
	private float m_LocalRight = 0;
	private float m_LocalTop = 0;
	private float m_LocalBottom = 0;
	
	protected void UpdateCache()
	{
		// Local y grows upward, so bottom is top minus the height: a Center pivot with size (100,
		// 40) gives left −50, right 50, top 20 and bottom −20.
		m_LocalLeft = GetHorizontalOffset();
		m_LocalRight = m_Size.x + GetHorizontalOffset();
		m_LocalTop = GetVerticalOffset();
		m_LocalBottom = -m_Size.y + GetVerticalOffset();
		
		// The edges are read from the transformed top-left and bottom-right corners, so a rotated
		// rect keeps its extent on both world axes.
		m_WorldLeft = CachedTransform.TransformPoint(new Vector3(m_LocalLeft, m_LocalTop, 0)).x;
		m_WorldRight = CachedTransform.TransformPoint(new Vector3(m_LocalRight, m_LocalBottom, 0)).x;
		m_WorldTop = CachedTransform.TransformPoint(new Vector3(m_LocalLeft, m_LocalTop, 0)).y;
		m_WorldBottom = CachedTransform.TransformPoint(new Vector3(m_LocalRight, m_LocalBottom, 0)).y;
		// Abs keeps width and height non-negative when the transform flips or rotates the corners
		// past each other.
		m_WorldWidth = Mathf.Abs(m_WorldRight - m_WorldLeft);
		m_WorldHeight = Mathf.Abs(m_WorldBottom - m_WorldTop);
	}
	
	// Gets the horizontal offset based on the alignment
	protected float GetHorizontalOffset()
	{
		// Right-side pivots put the origin on the right edge and centered ones in the middle;
		// left-side pivots fall through to 0.
		if (m_Alignment == Pivot.BottomRight || m_Alignment == Pivot.Right || m_Alignment == Pivot.TopRight)
		{
			return -m_Size.x;
		}
		
		if (m_Alignment == Pivot.Bottom || m_Alignment == Pivot.Center || m_Alignment == Pivot.Top)
		{
			return -m_Size.x / 2;
		}
		
		return 0;
	}
	
	// Gets the vertical offset based on the alignment
	protected float GetVerticalOffset()
	{
		// Bottom pivots put the top edge a full height above the origin and middle-row pivots half
		// a height; top pivots return 0.
		if (m_Alignment == Pivot.BottomRight || m_Alignment == Pivot.Bottom || m_Alignment == Pivot.BottomLeft)
		{
			return m_Size.y;
		}
		
		if (m_Alignment == Pivot.Right || m_Alignment == Pivot.Center || m_Alignment == Pivot.Left)
		{
			return m_Size.y / 2;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Refresh the cached bounds
	/// </summary>

	protected override void Awake() { UpdateCache(); }

    private Transform _cachedTransform;
    private Transform CachedTransform
    {
        get
        {
            // UnityEngine.Object's == also reports destroyed objects as null, so the transform is
            // fetched again in that case.
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }
	/// <summary>
	/// Draw a yellow outline of the bounds
	/// </summary>
	
	void OnDrawGizmos()
	{
		if (enabled)
		{
			// Recomputed here because the transform may have moved in the editor since the last
			// setter call.
			UpdateCache();
			Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 0.5f);
			float cachedZ = CachedTransform.position.z;
			Gizmos.DrawLine(new Vector3(WorldLeft, WorldTop, cachedZ), new Vector3(WorldLeft, WorldBottom, cachedZ));
			Gizmos.DrawLine(new Vector3(WorldLeft, WorldBottom, cachedZ), new Vector3(WorldRight, WorldBottom, cachedZ));
			Gizmos.DrawLine(new Vector3(WorldRight, WorldBottom, cachedZ), new Vector3(WorldRight, WorldTop, cachedZ));
			Gizmos.DrawLine(new Vector3(WorldRight, WorldTop, cachedZ), new Vector3(WorldLeft, WorldTop, cachedZ));
			// A fully transparent cube is drawn over the rect in local space only to make it
			// clickable in the scene view.
			Gizmos.color = new Color(0, 0, 0, 0);
			Gizmos.matrix = CachedTransform.localToWorldMatrix;
			// Centered on the local rect, at left + width/2 and bottom + height/2.
			Gizmos.DrawCube(new Vector3(m_LocalLeft + m_Size.x * 0.5f, m_LocalBottom + m_Size.y * 0.5f, 0), new Vector3(m_Size.x, m_Size.y, 0));
		}
	}
}
