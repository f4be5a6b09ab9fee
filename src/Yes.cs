/*
 * Calls Activate on the linked activable once, at start.
 */
using UnityEngine;
public class Yes : MonoBehaviour
{

	public Activable activable;
	void Start()
	{
		activable.Activate();
	}
}
