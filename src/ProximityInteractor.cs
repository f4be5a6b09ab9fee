/*
 * Calls an Activable when a collider with the given tag enters or leaves. flipped swaps which
 * event activates, and deactivate allows the opposite call.
 */
using UnityEngine;

public class ProximityInteractor : MonoBehaviour
{
	public string othertag;
	public Activable activable;
	public bool deactivate;
	public bool flipped;

	void OnTriggerEnter(Collider other)
	{
		if (gameObject.activeInHierarchy && other.CompareTag(othertag))
		{
			if(!flipped)
			{
				activable.Activate();
			}
			else if (deactivate)
			{
				activable.Deactivate();
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag(othertag))
		{
			if (deactivate && !flipped)
			{
				activable.Deactivate();
			}
			else if(flipped)
			{
				activable.Activate();
			}
		}
	}
}
