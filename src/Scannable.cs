using UnityEngine;

public class Scannable : MonoBehaviour
{
	[Multiline]
	public string description;

	/// <summary>
	/// Called when the player scans this object
	/// </summary>
	public virtual void Scanned()
	{

	}
}
