/*
 * Activates a list of Activable targets one after another, each after its own delay, and
 * deactivates them all at once, cancelling any activations still pending.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class MultiActivable : Activable {

	[System.Serializable]
	public class ActivationEntry
	{
		public Activable activable;
		[Tooltip("Time to wait before activating")]
		public float delay;
	}
	public ActivationEntry[] activables;

	public override void Activate()
	{
		StartCoroutine(Iterate());
	}

	public override void Deactivate()
	{
		StopAllCoroutines();
		foreach (ActivationEntry entry in activables)
		{
			entry.activable.Deactivate();
		}
	}

	private IEnumerator Iterate()
	{
		foreach (ActivationEntry entry in activables)
		{
			// The delays add up because each wait follows the previous activation: delays 1 and 2
			// activate the targets at 1 s and 3 s.
			yield return new WaitForSeconds(entry.delay);
			entry.activable.Activate();
		}
	}
}
