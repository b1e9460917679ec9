/*
 * Stores a box as an offset and size relative to the object so it follows the object; Fit captures
 * it from Util.GetBounds2D, and the gizmo and GetBounds rebuild it from the current position.
 */
using UnityEngine;

namespace LORVINEX
{
public class BoundingBox : MonoBehaviour
{
	[SerializeField]
	private Vector3 center;
	[SerializeField]
	private Vector3 size;
	private Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
	
	[ContextMenu("Fit")]
	public void Fit()
	{
		bounds = Util.GetBounds2D(gameObject);
		// Fitting at (2,0,0) a box centered at (3,1,0) stores (1,1,0), so after moving to (5,0,0)
		// the center is (6,1,0).
		center = bounds.center - this.transform.position;
		size = bounds.size;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;

		Vector3 z= this.transform.position;

		bounds.center = this.transform.position + center;
		bounds.size = size;

		Vector3 v0 = bounds.min;
		v0.z = z.z;
		Vector3 v1 = bounds.min;
		v1.z = z.z;
		v1.x = bounds.max.x;
		Vector3 v2 = bounds.max;
		v2.z = z.z;
		v2.x = bounds.min.x;
		Vector3 v3 = bounds.max;
		v3.z = z.z;

		Gizmos.DrawLine(v0, v1);
		Gizmos.DrawLine(v2, v3);
		Gizmos.DrawLine(v0, v2);
		Gizmos.DrawLine(v1, v3);
	}

	public Bounds GetBounds()
	{
		bounds.center = this.transform.position + center;
		bounds.size = size;
		return bounds;
	}
}
}
