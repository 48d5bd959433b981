using UnityEngine;

/// <summary>
/// A path on the map made of cubic Bezier curves: points 0-3 are the first curve, 3-6 the next,
/// and so on (in local space). GetPoint(t) walks the whole path, t from 0 (start) to 1 (end), in
/// world space.
/// </summary>
public class BezierSpline : MonoBehaviour
{
	public Vector3[] points = new Vector3[] { Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(3f, 0f, 0f) };

	public int CurveCount
	{
		get { return points == null || points.Length < 4 ? 0 : (points.Length - 1) / 3; }
	}

	public Vector3 GetPoint(float t)
	{
		if (CurveCount == 0)
			return transform.position;
		int i;
		t = Mathf.Clamp01(t);
		if (t >= 1f)
		{
			t = 1f;
			i = points.Length - 4;
		}
		else
		{
			t *= CurveCount;
			int curve = (int)t;
			t -= curve;
			i = curve * 3;
		}
		return transform.TransformPoint(Cubic(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}

	static Vector3 Cubic(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}
}
