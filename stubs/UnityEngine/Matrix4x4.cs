// Part of the Unity engine stand-in: 4x4 transformation matrix (column vectors, m[row, column]).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00;
		public float m10;
		public float m20;
		public float m30;
		public float m01;
		public float m11;
		public float m21;
		public float m31;
		public float m02;
		public float m12;
		public float m22;
		public float m32;
		public float m03;
		public float m13;
		public float m23;
		public float m33;

		public float this[int row, int column]
		{
			get
			{
				switch (row + column * 4)
				{
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					case 15: return m33;
				}
				throw new IndexOutOfRangeException("Invalid matrix index!");
			}
			set
			{
				if (row < 0 || row > 3 || column < 0 || column > 3)
					throw new IndexOutOfRangeException("Invalid matrix index!");
				switch (row + column * 4)
				{
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					case 15: m33 = value; break;
				}
			}
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float xx = q.x * q.x;
			float yy = q.y * q.y;
			float zz = q.z * q.z;
			float xy = q.x * q.y;
			float xz = q.x * q.z;
			float yz = q.y * q.z;
			float wx = q.w * q.x;
			float wy = q.w * q.y;
			float wz = q.w * q.z;

			// Rotation matrix of q with each column scaled by the matching scale component.
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (1f - 2f * (yy + zz)) * s.x;
			m.m10 = 2f * (xy + wz) * s.x;
			m.m20 = 2f * (xz - wy) * s.x;
			m.m01 = 2f * (xy - wz) * s.y;
			m.m11 = (1f - 2f * (xx + zz)) * s.y;
			m.m21 = 2f * (yz + wx) * s.y;
			m.m02 = 2f * (xz + wy) * s.z;
			m.m12 = 2f * (yz - wx) * s.z;
			m.m22 = (1f - 2f * (xx + yy)) * s.z;
			m.m03 = pos.x;
			m.m13 = pos.y;
			m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		public Matrix4x4 inverse
		{
			get
			{
				double[] a = new double[16];
				for (int i = 0; i < 16; i++)
					a[i] = this[i / 4, i % 4];

				// Cofactors from the 2x2 minors of the top two and bottom two rows.
				double s0 = a[0] * a[5] - a[4] * a[1];
				double s1 = a[0] * a[6] - a[4] * a[2];
				double s2 = a[0] * a[7] - a[4] * a[3];
				double s3 = a[1] * a[6] - a[5] * a[2];
				double s4 = a[1] * a[7] - a[5] * a[3];
				double s5 = a[2] * a[7] - a[6] * a[3];
				double c5 = a[10] * a[15] - a[14] * a[11];
				double c4 = a[9] * a[15] - a[13] * a[11];
				double c3 = a[9] * a[14] - a[13] * a[10];
				double c2 = a[8] * a[15] - a[12] * a[11];
				double c1 = a[8] * a[14] - a[12] * a[10];
				double c0 = a[8] * a[13] - a[12] * a[9];

				double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (det == 0.0 || double.IsNaN(det))
					return new Matrix4x4();
				double d = 1.0 / det;

				double[] b = new double[16];
				b[0] = (a[5] * c5 - a[6] * c4 + a[7] * c3) * d;
				b[1] = (-a[1] * c5 + a[2] * c4 - a[3] * c3) * d;
				b[2] = (a[13] * s5 - a[14] * s4 + a[15] * s3) * d;
				b[3] = (-a[9] * s5 + a[10] * s4 - a[11] * s3) * d;
				b[4] = (-a[4] * c5 + a[6] * c2 - a[7] * c1) * d;
				b[5] = (a[0] * c5 - a[2] * c2 + a[3] * c1) * d;
				b[6] = (-a[12] * s5 + a[14] * s2 - a[15] * s1) * d;
				b[7] = (a[8] * s5 - a[10] * s2 + a[11] * s1) * d;
				b[8] = (a[4] * c4 - a[5] * c2 + a[7] * c0) * d;
				b[9] = (-a[0] * c4 + a[1] * c2 - a[3] * c0) * d;
				b[10] = (a[12] * s4 - a[13] * s2 + a[15] * s0) * d;
				b[11] = (-a[8] * s4 + a[9] * s2 - a[11] * s0) * d;
				b[12] = (-a[4] * c3 + a[5] * c1 - a[6] * c0) * d;
				b[13] = (a[0] * c3 - a[1] * c1 + a[2] * c0) * d;
				b[14] = (-a[12] * s3 + a[13] * s1 - a[14] * s0) * d;
				b[15] = (a[8] * s3 - a[9] * s1 + a[10] * s0) * d;

				Matrix4x4 r = new Matrix4x4();
				for (int i = 0; i < 16; i++)
					r[i / 4, i % 4] = (float)b[i];
				return r;
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					r[row, column] = lhs[row, 0] * rhs[0, column] + lhs[row, 1] * rhs[1, column] + lhs[row, 2] * rhs[2, column] + lhs[row, 3] * rhs[3, column];
				}
			}
			return r;
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			float x = m00 * v.x + m01 * v.y + m02 * v.z + m03;
			float y = m10 * v.x + m11 * v.y + m12 * v.z + m13;
			float z = m20 * v.x + m21 * v.y + m22 * v.z + m23;
			float w = m30 * v.x + m31 * v.y + m32 * v.z + m33;
			w = 1f / w;
			return new Vector3(x * w, y * w, z * w);
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z + m03,
				m10 * v.x + m11 * v.y + m12 * v.z + m13,
				m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}
	}
}
