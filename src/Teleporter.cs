/*
 * Moves the rigidbody other to target's position when activated.
 */
using UnityEngine;

public class Teleporter : Activable
{
	public Rigidbody other;
	public Transform target;

	public override void Activate()
	{
		other.position = target.position;
	}
}
