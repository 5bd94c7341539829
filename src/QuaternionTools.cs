using System;
using UnityEngine;

/// <summary>
/// Library for various quaternion functions.
/// </summary>
public static class QuaternionTools
{
	/// <summary>
	/// Replaces values of NaN with 0 in <paramref name="v"/>.
	/// </summary>
	public static Vector3 FixIfNaN(Vector3 v)
	{
		if (float.IsNaN(v.x))
			v.x = 0;
		if (float.IsNaN(v.y))
			v.y = 0;
		if (float.IsNaN(v.z))
			v.z = 0;

		return v;
	}

	/// <summary>
	/// Normalizes <paramref name="angles"/> x, y, and z.
	/// </summary>
	public static Vector3 NormalizeAngles(Vector3 angles)
	{
		angles.x = NormalizeAngle(angles.x);
		angles.y = NormalizeAngle(angles.y);
		angles.z = NormalizeAngle(angles.z);
		return angles;
	}

	/// <summary>
	/// Ensures <paramref name="angle"/> is between [0,360].
	/// </summary>
	public static float NormalizeAngle(float angle)
	{
		// Each loop step moves a whole turn, so the result lies in [0, 360] and exactly 360 is
		// kept. For example, -30 becomes 330 and 725 becomes 5. The loop runs once per extra turn.
		while (angle > 360)
			angle -= 360;
		while (angle < 0)
			angle += 360;
		return angle;
	}

	/// <summary>
	/// Converts a Vector3 to a Quaternion.
	/// </summary>
	public static Quaternion Vector3ToQuaternion(Vector3 v)
	{
		// The argument order is deliberate: y is the yaw, x the pitch and z the roll.
		return Vector3ToQuaternion(v.y, v.x, v.z);
	}

	/// <summary>
	/// Converts a Vector3 to a Quaternion.
	/// </summary>
	public static Quaternion Vector3ToQuaternion(float yaw, float pitch, float roll)
	{
		// convert all angles to radians
		yaw *= Mathf.Deg2Rad;
		pitch *= Mathf.Deg2Rad;
		roll *= Mathf.Deg2Rad;

		// The half angles are needed because a quaternion holds the sine and cosine of half the
		// rotation angle.
		float c1 = (float)Math.Cos(roll * 0.5f);
		float s1 = (float)Math.Sin(roll * 0.5f);
		float c2 = (float)Math.Cos(pitch * 0.5f);
		float s2 = (float)Math.Sin(pitch * 0.5f);
		float c3 = (float)Math.Cos(yaw * 0.5f);
		float s3 = (float)Math.Sin(yaw * 0.5f);

		Quaternion q;
		q.w = c3 * c2 * c1 + s3 * s2 * s1;
		q.x = c3 * s2 * c1 + s3 * c2 * s1;
		q.y = s3 * c2 * c1 - c3 * s2 * s1;
		q.z = c3 * c2 * s1 - s3 * s2 * c1;

		return q;
	}

	/// <summary>
	/// Converts a Quaternion to a Vector3.
	/// </summary>
	public static Vector3 QuaternionToVector3(Quaternion q1)
	{
		// http://forum.unity3d.com/threads/42466-Quartenion.ToEuler-bugs
		float sqw = q1.w * q1.w;
		float sqx = q1.x * q1.x;
		float sqy = q1.y * q1.y;
		float sqz = q1.z * q1.z;
		// Scaling the pole thresholds by unit lets a quaternion that is not normalised pass the
		// same tests.
		float unit = sqx + sqy + sqz + sqw; // if normalised is one, otherwise is correction factor
		float test = q1.x * q1.w - q1.y * q1.z;
		Vector3 v;

		// Past 0.4995 the pitch is near +90 degrees, where yaw and roll can't be told apart. The
		// roll is set to 0 and all of that rotation goes into the yaw.
		if (test > 0.4995f * unit)
		{
			// singularity at north pole
			v.y = 2f * Mathf.Atan2(q1.y, q1.x);
			v.x = Mathf.PI / 2;
			v.z = 0;
			return NormalizeAngles(v * Mathf.Rad2Deg);
		}
		if (test < -0.4995f * unit)
		{
			// singularity at south pole
			v.y = -2f * Mathf.Atan2(q1.y, q1.x);
			v.x = -Mathf.PI / 2;
			v.z = 0;
			return NormalizeAngles(v * Mathf.Rad2Deg);
		}
		// The components are shuffled (w into x, z into y, x into z, y into w) so the formulas
		// below match this axis order.
		Quaternion q = new Quaternion(q1.w, q1.z, q1.x, q1.y);
		v.y = (float)Math.Atan2(2f * q.x * q.w + 2f * q.y * q.z, 1 - 2f * (q.z * q.z + q.w * q.w));     // Yaw
		v.x = (float)Math.Asin(2f * (q.x * q.z - q.w * q.y));                             // Pitch
		v.z = (float)Math.Atan2(2f * q.x * q.y + 2f * q.z * q.w, 1 - 2f * (q.y * q.y + q.z * q.z));      // Roll
		return NormalizeAngles(v * Mathf.Rad2Deg);
	}

	/// <summary>
	/// Converts a Vector3 to a Quaternion while maintaining <paramref name="rotation"/>.
	/// </summary>
	public static Quaternion Vector3ToQuaternion(Quaternion rotation, Vector3 v)
	{
		Quaternion rotZ = Quaternion.AngleAxis(v.z, Vector3.forward);
		Quaternion rotX = Quaternion.AngleAxis(v.x, Vector3.right);
		Quaternion rotY = Quaternion.AngleAxis(v.y, Vector3.up);

		// The order of the product matters: reordering rotZ, rotX and rotY gives a different
		// rotation.
		return rotation * rotZ * rotX * rotY;
	}

	/// <summary>
	/// Extracts a quaternion from <paramref name="m"/>.
	/// </summary>
	/// <remarks>
	/// http://answers.unity3d.com/questions/11363/converting-matrix4x4-to-quaternion-vector3.html
	/// </remarks>
	public static Quaternion QuaternionFromMatrix(Matrix4x4 m)
	{
		Quaternion q = new Quaternion();
		// The diagonal gives each component's size. Max(0, ...) keeps rounding from passing a
		// negative value to Sqrt. For the identity matrix, w = sqrt(4)/2 = 1 and the rest are 0.
		q.w = Mathf.Sqrt(Mathf.Max(0, 1 + m[0, 0] + m[1, 1] + m[2, 2])) / 2;
		q.x = Mathf.Sqrt(Mathf.Max(0, 1 + m[0, 0] - m[1, 1] - m[2, 2])) / 2;
		q.y = Mathf.Sqrt(Mathf.Max(0, 1 - m[0, 0] + m[1, 1] - m[2, 2])) / 2;
		q.z = Mathf.Sqrt(Mathf.Max(0, 1 - m[0, 0] - m[1, 1] + m[2, 2])) / 2;
		// The signs come from the off-diagonal differences, and w stays non-negative.
		// Mathf.Sign(0) is 1, so a zero difference leaves the component positive.
		q.x *= Mathf.Sign(q.x * (m[2, 1] - m[1, 2]));
		q.y *= Mathf.Sign(q.y * (m[0, 2] - m[2, 0]));
		q.z *= Mathf.Sign(q.z * (m[1, 0] - m[0, 1]));
		return q;
	}
}
