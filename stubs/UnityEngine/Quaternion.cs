// Part of the Unity engine stand-in: rotations as unit quaternions.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		public Vector3 eulerAngles
		{
			get
			{
				double n = (double)x * x + (double)y * y + (double)z * z + (double)w * w;
				if (n == 0.0)
					return Vector3.zero;
				double s = 2.0 / n;
				double m00 = 1.0 - s * ((double)y * y + (double)z * z);
				double m02 = s * ((double)x * z + (double)w * y);
				double m10 = s * ((double)x * y + (double)w * z);
				double m11 = 1.0 - s * ((double)x * x + (double)z * z);
				double m12 = s * ((double)y * z - (double)w * x);
				double m20 = s * ((double)x * z - (double)w * y);
				double m22 = 1.0 - s * ((double)x * x + (double)y * y);

				// The matrix is Ry * Rx * Rz, so m12 = -sin(pitch) and row 1 holds cos(pitch) * (sin, cos)(roll).
				double cosPitch = Math.Sqrt(m10 * m10 + m11 * m11);
				double pitch = Math.Atan2(-m12, cosPitch);
				double yaw;
				double roll;
				if (cosPitch > 1e-4)
				{
					yaw = Math.Atan2(m02, m22);
					roll = Math.Atan2(m10, m11);
				}
				else
				{
					// Gimbal lock (pitch within about 0.006 degrees of +-90): yaw and roll turn about the
					// same axis, so all of it goes to yaw.
					yaw = Math.Atan2(-m20, m00);
					roll = 0.0;
				}
				return new Vector3(PositiveAngle(pitch), PositiveAngle(yaw), PositiveAngle(roll));
			}
			set
			{
				this = Euler(value);
			}
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Mathf.Deg2Rad * 0.5;
			double hy = y * Mathf.Deg2Rad * 0.5;
			double hz = z * Mathf.Deg2Rad * 0.5;
			double cx = Math.Cos(hx);
			double sx = Math.Sin(hx);
			double cy = Math.Cos(hy);
			double sy = Math.Sin(hy);
			double cz = Math.Cos(hz);
			double sz = Math.Sin(hz);

			// Expanded product qY * qX * qZ: roll about Z first, then pitch about X, then yaw about Y.
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double len = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (len < 1e-6)
				return identity;
			double half = angle * Mathf.Deg2Rad * 0.5;
			double s = Math.Sin(half) / len;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			double fx = forward.x;
			double fy = forward.y;
			double fz = forward.z;
			double fl = Math.Sqrt(fx * fx + fy * fy + fz * fz);
			// A zero forward gives identity silently here. Unity also returns identity, but it
			// logs that the look rotation viewing vector is zero.
			if (fl < 1e-6)
				return identity;
			fx /= fl;
			fy /= fl;
			fz /= fl;

			// right = upwards x forward
			double rx = upwards.y * fz - upwards.z * fy;
			double ry = upwards.z * fx - upwards.x * fz;
			double rz = upwards.x * fy - upwards.y * fx;
			double rl = Math.Sqrt(rx * rx + ry * ry + rz * rz);
			if (rl < 1e-6)
			{
				// Forward is parallel to up: take the shortest rotation from +Z to forward.
				if (fz < -0.999999)
					return new Quaternion(0f, 1f, 0f, 0f);
				double qx = -fy;
				double qy = fx;
				double qw = 1.0 + fz;
				double ql = Math.Sqrt(qx * qx + qy * qy + qw * qw);
				return new Quaternion((float)(qx / ql), (float)(qy / ql), 0f, (float)(qw / ql));
			}
			rx /= rl;
			ry /= rl;
			rz /= rl;

			// up = forward x right
			double ux = fy * rz - fz * ry;
			double uy = fz * rx - fx * rz;
			double uz = fx * ry - fy * rx;

			// Rotation matrix with columns right, up, forward.
			return FromMatrix(rx, ux, fx, ry, uy, fy, rz, uz, fz);
		}

		public static Quaternion Lerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			// q and -q are the same rotation: flip the target to interpolate along the shorter arc.
			float sign = Dot(from, to) < 0f ? -1f : 1f;
			Quaternion r = new Quaternion(
				from.x + (sign * to.x - from.x) * t,
				from.y + (sign * to.y - from.y) * t,
				from.z + (sign * to.z - from.z) * t,
				from.w + (sign * to.w - from.w) * t);
			double len = Math.Sqrt((double)r.x * r.x + (double)r.y * r.y + (double)r.z * r.z + (double)r.w * r.w);
			if (len < 1e-12)
				return identity;
			return new Quaternion((float)(r.x / len), (float)(r.y / len), (float)(r.z / len), (float)(r.w / len));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
			if (n == 0f)
				return new Quaternion(0f, 0f, 0f, 0f);
			return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			// v' = v + w * t + q.xyz x t, with t = 2 * (q.xyz x v)
			float tx = 2f * (rotation.y * point.z - rotation.z * point.y);
			float ty = 2f * (rotation.z * point.x - rotation.x * point.z);
			float tz = 2f * (rotation.x * point.y - rotation.y * point.x);
			return new Vector3(
				point.x + rotation.w * tx + (rotation.y * tz - rotation.z * ty),
				point.y + rotation.w * ty + (rotation.z * tx - rotation.x * tz),
				point.z + rotation.w * tz + (rotation.x * ty - rotation.y * tx));
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs)
		{
			return Dot(lhs, rhs) > 0.999999f;
		}

		public static bool operator !=(Quaternion lhs, Quaternion rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
				return false;
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}

		private static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		private static float PositiveAngle(double radians)
		{
			float degrees = (float)(radians * (180.0 / Math.PI));
			if (degrees < 0f)
				degrees += 360f;
			if (degrees >= 360f || degrees == 0f)
				degrees = 0f;
			return degrees;
		}

		private static Quaternion FromMatrix(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
		{
			double trace = m00 + m11 + m22;
			double qx;
			double qy;
			double qz;
			double qw;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}
	}
}
