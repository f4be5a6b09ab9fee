/*
 * Base behaviour for switchable things: subclasses must supply Activate, and Deactivate does
 * nothing unless overridden.
 */
using UnityEngine;

public abstract class Activable : MonoBehaviour
{
	public abstract void Activate();

	public virtual void Deactivate()
	{
	}
}
