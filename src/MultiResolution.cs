/*
 * Points this object's camera target texture, or its raw image texture, at the shared
 * Configuration.rtex render texture, doing nothing while that is null. Instances are tracked from
 * Awake to OnDestroy so RefreshAll can reapply the texture to all of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MultiResolution : MonoBehaviour {

	static HashSet<MultiResolution> all = new HashSet<MultiResolution>();
	public static void RefreshAll()
	{
		foreach (MultiResolution mr in all)
		{
			mr.Refresh();
		}
	}

	void Awake()
	{
		all.Add(this);
	}
	void Start()
	{
		Refresh();
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	public void Refresh()
	{
		if (Configuration.rtex != null)
		{
			Camera cam = GetComponent<Camera>();
			RawImage img = GetComponent<RawImage>();
			if (cam != null)
			{
				cam.targetTexture = Configuration.rtex;
			}
			if (img != null)
			{
				img.texture = Configuration.rtex;
			}
		}
	}
}
