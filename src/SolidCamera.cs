/*
 * Pulls the camera in from its rest offset so that it stays out of geometry on the Architecture
 * layer. It does this with sphere casts from its parent toward that offset.
 */
using UnityEngine;
public class SolidCamera : MonoBehaviour
{
	/// <summary>
	/// The layer mask is shared by all instances; the zero check makes only the first Awake look it
	/// up.
	/// </summary>
	static int avoid;
	Vector3 original;
	public float radius;
	public CameraPivot pivot;

	void Awake()
	{
		if(avoid == 0)
		{
			avoid = LayerMask.GetMask("Architecture");
		}
		original = transform.localPosition;
	}

	void OnDrawGizmos()
	{
		if (Application.isPlaying)
		{
			Gizmos.DrawRay(transform.parent.position, (transform.position - transform.parent.position).normalized * original.magnitude);
			Gizmos.color = Color.green;
			Gizmos.DrawRay(pivot.mouse.transform.position, pivot.mouse.transform.TransformVector(original).normalized * original.magnitude);
		}
	}

	void FixedUpdate()
	{
		RaycastHit hit;

		Vector3 pos = transform.parent.position;
		// The camera moves in only if both casts hit, the second running along the pivot's mouse
		// direction, and otherwise it stays where it is. For example, with original 4 long and a
		// hit at 2.5, the camera sits 2.5 out along original.
		if (Physics.SphereCast(pos, radius, (transform.position - pos).normalized, out hit, original.magnitude, avoid, QueryTriggerInteraction.Ignore))
		{
			RaycastHit actualHit;

			if(Physics.SphereCast(pivot.transform.position, radius, pivot.mouse.transform.TransformVector(original).normalized, out actualHit, original.magnitude, avoid, QueryTriggerInteraction.Ignore))
			{
				transform.localPosition = original.normalized * hit.distance;
			}
		}
		else
		{
			transform.localPosition = original;
		}

	}
}
