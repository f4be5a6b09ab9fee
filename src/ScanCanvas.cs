/*
 * Acts as a singleton, claimed by the first instance to wake, that shows a scan result as either a
 * prefab instantiated under infoParent or plain text in infoText. Each Show hides the other view,
 * and Dismiss hides both.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScanCanvas : MonoBehaviour
{

	public static ScanCanvas instance { get; private set; }

	public Transform infoParent;
	public Text infoText;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public GameObject Show(GameObject prefab)
	{
		ClearChildren();
		GameObject result = Instantiate(prefab, infoParent);
		infoParent.gameObject.SetActive(true);
		infoText.gameObject.SetActive(false);
		return result;
	}

	void ClearChildren()
	{
		// Destroy takes effect at the end of the frame, so the old children remain alongside the
		// new instance until then.
		foreach (Transform child in infoParent)
		{
			Destroy(child.gameObject);
		}
	}

	public void Show(string text)
	{
		infoParent.gameObject.SetActive(false);
		infoText.gameObject.SetActive(true);
		infoText.text = text;
	}

	public void Dismiss()
	{
		infoParent.gameObject.SetActive(false);
		infoText.gameObject.SetActive(false);
	}

}
