/*
 * Sets obj active on Activate and inactive on Deactivate; flipped inverts both.
 */
using UnityEngine;

public class ObjectEnabler : Activable {

	public GameObject obj;
	public bool flipped;

	public override void Activate()
	{
		obj.SetActive(!flipped);
	}

	public override void Deactivate()
	{
		obj.SetActive(flipped);
	}
}
