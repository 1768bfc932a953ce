/*
 * Moves an object to a target over 1.5 s with an iTween value from 0 to 1 that is fed into a cubic
 * Bezier. The local-space path bulges using computed control points, while the world-space path
 * takes its end from the target's current position on each update.
 */
using UnityEngine;

public class EpisodeFrameCurve : MonoBehaviour {

	public Vector3 p0;
	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;

	private GameObject TargetlevelObj;

    public void TransitObject(GameObject TargetObj)
    {
		TargetlevelObj = TargetObj;
		CalculatePathPoints ();

		iTween.ValueTo(gameObject, iTween.Hash( "from", 0f, "to", 1f, "time", 1.5f, "easetype", iTween.EaseType.linear,"onupdate", new System.Action<object>((object newVal) =>
		                                       {
						Vector3 pos = Bezier.GetPoint(p0,p1,p2, p3, (float)newVal);
						// Adds an arc of 1.5·sin(πt), which is 0 at both ends and 1.5 at t=0.5, to
						// both x and y.
						pos.x += (1.5f)*Mathf.Sin(Mathf.Clamp01(((float)newVal)/1)*Mathf.PI);
						pos.y += (1.5f)*Mathf.Sin(Mathf.Clamp01(((float)newVal)/1)*Mathf.PI);
						transform.localPosition = pos;
					})
		));
    } 

	public void CalculatePathPoints()
	{
		p0 = transform.localPosition;
		p3 = TargetlevelObj.transform.localPosition;
		
		Vector2 diff = new Vector2(p3.x - p0.x, p3.y - p0.y);
		
		float yOffset = -10f;
		float yOffset1 = 10f;
		
		// For a start of (0,0) and a target of (8,4), p1 is (2,-8) and p2 is (6,16), which gives
		// an S-shaped path.
		p1 = new Vector3(p0.x + (diff.x / 4), p0.y +(diff.y / 2 ) + yOffset, p3.z);
		p2 = new Vector3(p3.x - (diff.x / 4), p3.y +(diff.y / 2) + yOffset1, p3.z);
	}

	/// <summary>
	/// CalculatePathPoints_worldpos must be called first to set p0 to p2, and the end point follows
	/// the target while it moves.
	/// </summary>
	public void TransitObject_worldpos(GameObject TargetObj)
	{
		TargetlevelObj = TargetObj;		
		iTween.ValueTo(gameObject, iTween.Hash( "from", 0f, "to", 1f,"time", 1.5f, "easetype", iTween.EaseType.linear,"onupdate", new System.Action<object>((object newVal) =>
		{
			Vector3 pos = Bezier.GetPoint(p0,p1,p2, TargetObj.transform.position, (float)newVal);
			transform.position = pos;
		})
		));
	} 
	
	public void CalculatePathPoints_worldpos(Transform Ref_Object)
	{
		p0 = transform.position;
		p3 = Ref_Object.transform.position;

		// The start is used for p1 and p2, so the curve runs nearly straight toward the target.
		p1 = p0;
		p2 = p1;
	}

}
