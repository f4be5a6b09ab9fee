/*
 * Adds itself to a NiceMouse's gravityWells list while that mouse is inside its trigger, and
 * removes itself on exit; the radii, mass, atmosphere and reverse fields are not read here.
 */
using UnityEngine;

public class GravityWell : MonoBehaviour
{
	public float innerRadius = 1;
	public float outerRadius = 2;
	public float mass = 1;
	public float atmosphere;
	public bool reverse;

	void OnTriggerEnter(Collider other)
	{
		NiceMouse mouse = other.GetComponent<NiceMouse>();
		if (mouse != null)
		{
			mouse.gravityWells.Add(this);
		}
	}

	void OnTriggerExit(Collider other)
	{
		NiceMouse mouse = other.GetComponent<NiceMouse>();
		if (mouse != null)
		{
			mouse.gravityWells.Remove(this);
		}
	}
}
