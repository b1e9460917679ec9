/*
 * Spawns copies of spawnObject along a cubic Bézier curve whose four control points are offsets
 * from this object's position, and draws the curve as a gizmo. One copy is placed at t = 0.5. For
 * more, the curve length is measured by sampling, then copies go at both ends and wherever the
 * sampled path has moved more than length/(count-1) from the last placed copy. Each copy is
 * parented to this object and given a DeleteObject component.
 */
using UnityEngine;

public class GenerateCurved : MonoBehaviour
{	
	public GameObject spawnObject = null;

	private Vector3[] pointsLocal;

	// Bezier Curve - http://en.wikipedia.org/wiki/B%C3%A9zier_curve
	public Vector3[] points = new Vector3[] {
		new Vector3(0, -0.5f, 0),
		new Vector3(0, -0.5f, 0),
		new Vector3(1, -0.5f, 0),
		new Vector3(1, -0.5f, 0)
	};

	public int spawnCount = 1;

	void Start ()
	{
		if (!spawnObject) 
			return;

		// Zero spawns nothing; a negative count is treated as one.
		if (spawnCount == 0) return;
		if (spawnCount < 0) spawnCount = 1;

		pointsLocal = (Vector3[])points.Clone();
		for (int i = 0; i < points.Length; ++i) {
			pointsLocal[i] += transform.position;
		}

		if (spawnCount == 1) {
			Vector3 pos = GetLocalPosAt(0.5f);
			InstantiateObjectAt(pos);
		}
		else {
			float tIntervalSampling = 0.005f;
			Vector3 lastLocalPos = pointsLocal[0];

			// calculate sampling distance
			float distTotal = 0f;
			// 200 steps of 0.005 cover t from 0 to 0.995, and the summed chord lengths approximate
			// the curve length.
			for (int i = 0; i < 200; ++i) {
				Vector3 curLocalPos = GetLocalPosAt(tIntervalSampling * i);
				Vector3 sub = curLocalPos - lastLocalPos;
				distTotal += sub.magnitude;
				lastLocalPos = curLocalPos;
			}

			// For example, a curve of length 10 with spawnCount 3 gives a spacing of 5.
			float distThreshold = distTotal / (spawnCount-1);

			for (int i = 0; i <= 200; ++i) {
				if (i == 0) {
					InstantiateObjectAt(pointsLocal[0]);
					lastLocalPos = pointsLocal[0];
				}
				else if (i == 200) {
					InstantiateObjectAt(pointsLocal[3]);
				}
				else {
					Vector3 curLocalPos = GetLocalPosAt(tIntervalSampling * i);
					Vector3 sub = curLocalPos - lastLocalPos;
					float dist = sub.magnitude;

					// This compares straight-line distance from the last placed copy, not arc
					// length, and must strictly exceed the spacing.
					if (dist > distThreshold) {
						InstantiateObjectAt(curLocalPos);
						lastLocalPos = curLocalPos;
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void InstantiateObjectAt(Vector3 pos)
	{
		GameObject newObj = (GameObject)(Instantiate(spawnObject));
		// No parent is set yet, so pos becomes the world position; setting the parent afterwards
		// keeps it there.
		newObj.transform.localPosition = pos;
		newObj.transform.parent = transform;
		newObj.SetActive(true);
		newObj.AddComponent("DeleteObject");
	}

	Vector3 GetLocalPosAt(float t)
	{
		return CalculateBezierPoint(t, pointsLocal[0], pointsLocal[1], pointsLocal[2], pointsLocal[3]);
	}
	
	Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		//(1-t)3P0 + 3(1-t)2tP1 +3(1-t)t2P2 + t3P3
		float u = 1-t;
		// At t = 0.5 the four points are weighted 1/8, 3/8, 3/8 and 1/8.
		float tt = t*t;
		float uu = u*u;
		float uuu = uu*u;
		float ttt = tt*t;
		
		Vector3 p = uuu * p0;
		p += 3 * uu * t * p1;
		p += 3 * u * tt * p2;
		p += ttt * p3;
		
		return p;
	}

	public void DrawCurve()
	{
		// Fewer than four points draws nothing.
		if (points.Length < 4) 
			return;

		pointsLocal = (Vector3[])points.Clone();
		for (int i = 0; i < points.Length; ++i) {
			pointsLocal[i] += transform.position;
		}

		GL.Begin(GL.LINES);
		GL.Color(Color.red);

		float tIntervalSampling = 0.05f;

		// GL.LINES takes vertex pairs. Each sample after the first is emitted twice, and the end
		// point closes the last pair, so 20 samples make 20 joined segments.
		for (int i = 0; i < 20; ++i) {
			Vector3 curLocalPos = GetLocalPosAt(tIntervalSampling * i);

			GL.Vertex(curLocalPos);
			if (i != 0) {
				GL.Vertex(curLocalPos);
			}
		}
		GL.Vertex(pointsLocal[3]);
		
		GL.End();
	}

	void OnDrawGizmos()
	{
		DrawCurve();
	}
}
