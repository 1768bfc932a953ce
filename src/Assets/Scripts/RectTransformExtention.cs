using UnityEngine;

public static class RectTransformExtention
{
	/// <summary>
	/// The rect of this RectTransform in the local space of another transform (e.g. the visible part of a scroll view).
	/// </summary>
	public static Rect RectRelativeTo(this RectTransform rectTransform, Transform to)
	{
		Rect rect = rectTransform.rect;
		// Both corners are mapped through the full parent chain. Min and max are then recomputed
		// because rotation or negative scale can swap them.
		Vector3 min = ToLocal(to, ToWorld(rectTransform, new Vector3(rect.x, rect.y, 0)));
		Vector3 max = ToLocal(to, ToWorld(rectTransform, new Vector3(rect.x + rect.width, rect.y + rect.height, 0)));
		return new Rect(System.Math.Min(min.x, max.x), System.Math.Min(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
	}

	static Vector3 ToWorld(Transform t, Vector3 point)
	{
		for (; t != null; t = t.parent)
		{
			// Applies scale, then rotation, then translation at each level, walking up to the
			// root.
			point = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, point);
		}
		return point;
	}

	static Vector3 ToLocal(Transform t, Vector3 point)
	{
		if (t == null)
		{
			return point;
		}
		// The recursion undoes the root first and then each child down to t, which is the inverse
		// of ToWorld.
		Vector3 p = Quaternion.Inverse(t.localRotation) * (ToLocal(t.parent, point) - t.localPosition);
		Vector3 s = t.localScale;
		// A zero scale axis yields 0 instead of dividing by zero.
		return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
	}
}
