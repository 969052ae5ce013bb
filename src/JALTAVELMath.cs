using UnityEngine;

/// <summary>
/// Small math helpers: angles in radians, smoothing toward a target, remapping and distances.
/// </summary>
public static class JALTAVELMath
{
	/// <summary>
	/// 45 degrees in radians.
	/// </summary>
	public const float kAngle45Deg = Mathf.PI * 0.25f;

	/// <summary>
	/// x times x; also written x.Square().
	/// </summary>
	public static float Square(this float x)
	{
		return x * x;
	}

	/// <summary>
	/// The signed difference a - b between two angles in radians, wrapped to (-PI, PI]: the
	/// shortest turn from b to a.
	/// </summary>
	public static float DiffAngle(float a, float b)
	{
		float diff = (a - b) % (2.0f * Mathf.PI);
		if (diff > Mathf.PI)
		{
			diff -= 2.0f * Mathf.PI;
		}
		else if (diff <= -Mathf.PI)
		{
			diff += 2.0f * Mathf.PI;
		}
		return diff;
	}

	/// <summary>
	/// Moves current toward target by speed times dt of the remaining gap, at most all of it: at
	/// speed 10 and 60 frames a second, a sixth of the gap each frame.
	/// </summary>
	public static float Integrate(float current, float target, float speed, float dt)
	{
		return Mathf.Lerp(current, target, speed * dt);
	}

	/// <summary>
	/// The Vector3 form of Integrate(float, ...).
	/// </summary>
	public static Vector3 Integrate(Vector3 current, Vector3 target, float speed, float dt)
	{
		return Vector3.Lerp(current, target, speed * dt);
	}

	/// <summary>
	/// Moves current toward target the same way whatever the frame rate: speed (0..1) is the share
	/// of the gap closed in one second. At 0.9 a tenth of the gap is left after a second, and a
	/// frame of dt closes 1 - 0.1^dt of it; 1 snaps, 0 never moves.
	/// </summary>
	public static float IntegrateAccurate(float current, float target, float speed, float dt)
	{
		return Mathf.Lerp(current, target, AccurateFraction(speed, dt));
	}

	/// <summary>
	/// The Vector3 form of IntegrateAccurate(float, ...).
	/// </summary>
	public static Vector3 IntegrateAccurate(Vector3 current, Vector3 target, float speed, float dt)
	{
		return Vector3.Lerp(current, target, AccurateFraction(speed, dt));
	}

	/// <summary>
	/// IntegrateAccurate for directions: current turns toward target, its length moving with it.
	/// </summary>
	public static Vector3 IntegrateSphericalAccurate(Vector3 current, Vector3 target, float speed, float dt)
	{
		return Vector3.Slerp(current, target, AccurateFraction(speed, dt));
	}

	private static float AccurateFraction(float speed, float dt)
	{
		return 1.0f - Mathf.Pow(1.0f - speed, dt);
	}

	/// <summary>
	/// Moves an animation weight toward target at speed per second, not past it: at 5 a full blend
	/// takes 0.2 s.
	/// </summary>
	public static float BlendAnimWeight(float current, float target, float speed, float dt)
	{
		float step = speed * dt;
		if (current < target)
		{
			return Mathf.Min(current + step, target);
		}
		return Mathf.Max(current - step, target);
	}

	/// <summary>
	/// The angle in degrees from dirA to dirB around axis, both taken in the plane across axis:
	/// Quaternion.AngleAxis(angle, axis) turns dirA's direction onto dirB's.
	/// </summary>
	public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
	{
		Vector3 flatA = dirA - Vector3.Project(dirA, axis);
		Vector3 flatB = dirB - Vector3.Project(dirB, axis);
		float angle = Vector3.Angle(flatA, flatB);
		return (Vector3.Dot(axis, Vector3.Cross(flatA, flatB)) < 0.0f) ? -angle : angle;
	}

	/// <summary>
	/// True when x is a power of two (1, 2, 4, ...); 0 is not.
	/// </summary>
	public static bool IsPowerOfTwo(ulong x)
	{
		return x != 0 && (x & (x - 1)) == 0;
	}

	/// <summary>
	/// The distance from point to the endless line through linePoint along lineDir; closest is the
	/// point of the line nearest to point.
	/// </summary>
	public static float PointDistToLine(Vector3 point, Vector3 lineDir, Vector3 linePoint, out Vector3 closest)
	{
		closest = linePoint + Vector3.Project(point - linePoint, lineDir);
		return Vector3.Distance(point, closest);
	}

	/// <summary>
	/// Maps value from the range fromMin..fromMax onto toMin..toMax, carrying on past the ends.
	/// </summary>
	public static float Remap(float value, float fromMin, float fromMax, float toMin, float toMax)
	{
		return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
	}

	/// <summary>
	/// Remap held to the ends of toMin..toMax: 5 in 0..10 onto 100..200 gives 150, 20 gives 200.
	/// </summary>
	public static float RemapClamp(float value, float fromMin, float fromMax, float toMin, float toMax)
	{
		return Mathf.Lerp(toMin, toMax, (value - fromMin) / (fromMax - fromMin));
	}
}
