// Part of the Unity engine stand-in: rays, axis-aligned boxes and screen rectangles.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
		}

		public Vector3 direction
		{
			get { return m_Direction; }
		}
	}

	/// <summary>
	/// Center, size, min and max can only be read in this stub, unlike Unity, where each of them
	/// can also be set.
	/// </summary>
	public struct Bounds
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2f; }
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
		}

		public bool IntersectRay(Ray ray)
		{
			float distance;
			return IntersectRay(ray, out distance);
		}

		public bool IntersectRay(Ray ray, out float distance)
		{
			// Slab method: clip the ray parameter range [0, +inf) against each pair of axis planes.
			Vector3 o = ray.origin;
			Vector3 d = ray.direction;
			Vector3 lo = min;
			Vector3 hi = max;
			float tMin = 0f;
			float tMax = float.PositiveInfinity;
			distance = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : (axis == 1 ? o.y : o.z);
				float da = axis == 0 ? d.x : (axis == 1 ? d.y : d.z);
				float la = axis == 0 ? lo.x : (axis == 1 ? lo.y : lo.z);
				float ha = axis == 0 ? hi.x : (axis == 1 ? hi.y : hi.z);
				if (da == 0f)
				{
					if (oa < la || oa > ha)
						return false;
					continue;
				}
				float t1 = (la - oa) / da;
				float t2 = (ha - oa) / da;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > tMin)
					tMin = t1;
				if (t2 < tMax)
					tMax = t2;
				if (tMin > tMax)
					return false;
			}
			distance = tMin;
			return true;
		}
	}

	public struct Rect
	{
		private float m_XMin;
		private float m_YMin;
		private float m_Width;
		private float m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_XMin = x;
			m_YMin = y;
			m_Width = width;
			m_Height = height;
		}

		public float x
		{
			get { return m_XMin; }
			set { m_XMin = value; }
		}

		public float y
		{
			get { return m_YMin; }
			set { m_YMin = value; }
		}

		public float width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}
	}
}
