using UnityEngine;

// A cubic curve through four points, set in the scene as offsets from this object's position.
public class BezierCurve : MonoBehaviour
{
    public Vector3[] points = new Vector3[4];

    public Vector3 GetPoint(float t)
    {
        // Needs at least four points. The points are offset by the position only, not rotated or
        // scaled.
        return transform.position + Bezier.GetPoint(points[0], points[1], points[2], points[3], t);
    }
}
