/*
 * While the CameraPivot is scanning, holding Scan builds progress in FixedUpdate as long as the
 * camera ray keeps hitting the same scannable collider. When progress exceeds scanTime, Update
 * calls Scanned on the target's Scannable and resets. FixedUpdate also sets the reticle's lockon
 * flag, and the progress bar's width tracks progress.
 */
using UnityEngine;
using UnityEngine.UI;
using Sabresaurus.SabreCSG;

public class Scanner : MonoBehaviour
{
	protected CameraPivot pivot;
	public float scanTime = 2.6f;
	public float scanRange = 5000;
	public GameObject scanningText;
	public RectTransform progressBar;

	public Animator targetAnimator;

	float barLength;
	public AudioSource source;
	public AudioSource loopingSource;
	public AudioClip scanningClip;
	public AudioClip scannedClip;

	float scanProgress;
	bool detecting;
	Collider detected;
	/// <summary>
	/// These masks are shared by all instances and resolved once, with 0 meaning not yet set.
	/// </summary>
	static int scannable = 0;
	static int hittable = 0;

	void Awake()
	{

		if (Configuration.autoScan)
		{
			// Auto-scan makes every scan finish almost at once.
			scanTime = 0.01f;
		}

		if (scannable == 0)
		{
			scannable = LayerMask.GetMask("Scannable");
		}

		if (hittable == 0)
		{
			hittable = LayerMask.GetMask("Scannable", "Architecture");
		}

		// The full bar width is captured once. Later a progress of 1.3 out of 2.6 sets the bar to
		// half this width.
		barLength = progressBar.sizeDelta.x;
		pivot = GetComponent<CameraPivot>();
	}

	void Update()
	{
		if (pivot.scanning)
		{
			if (Input.GetButtonDown("Scan"))
			{
				detecting = true;
				detected = null;
				scanProgress = 0;
			}
			else if (Input.GetButtonUp("Scan"))
			{
				detecting = false;
				scanProgress = 0;
				loopingSource.Stop();
			}

			if (scanProgress > scanTime)
			{
				Scanned();
				detecting = false;
				scanProgress = 0;
				loopingSource.Stop();

			}
			progressBar.sizeDelta = new Vector2(scanProgress / scanTime * barLength, progressBar.sizeDelta.y);

			scanningText.SetActive(scanProgress > 0);
		}
		else
		{
			detecting = false;
			loopingSource.Stop();
		}


	}

	void Scanned()
	{
		// The Scannable is taken from the collider itself or else its parent, and nothing happens
		// if neither has one.
		if (detected == null) return;
		Scannable s = detected.GetComponent<Scannable>();
		if (s == null)
			s = detected.GetComponentInParent<Scannable>();
		if (s == null)
		{
			return;
		}
		s.Scanned();
		source.PlayOneShot(scannedClip);
	}

	void FixedUpdate()
	{

		RaycastHit hit;
		Ray main = new Ray(pivot.scanCamera.transform.position, pivot.scanCamera.transform.forward);
		if (targetAnimator.isActiveAndEnabled)
		{
			if (pivot.scanning && Physics.Raycast(main, out hit, scanRange, hittable, QueryTriggerInteraction.Collide))
			{
				// A second ray, against the Scannable layer only, reaches just 1% past the first
				// hit. It confirms that the nearest hit is scannable rather than architecture in
				// front of it.
				if(Physics.Raycast(main, hit.distance*1.01f, scannable, QueryTriggerInteraction.Collide))
				{
					targetAnimator.SetBool("lockon", true);
				}
				else
				{
					targetAnimator.SetBool("lockon", false);
				}
			}
			else
			{
				targetAnimator.SetBool("lockon", false);
			}
		}


		if (detecting)
		{
			if (Physics.Raycast(pivot.scanCamera.transform.position, pivot.scanCamera.transform.forward, out hit, scanRange, hittable, QueryTriggerInteraction.Collide))
			{
				if(Physics.Raycast(main, hit.distance*1.01f, scannable, QueryTriggerInteraction.Collide))
				{
					// Aiming at a different collider restarts the progress from zero.
					if (detected == hit.collider)
					{
						scanProgress += Time.fixedDeltaTime;
					}
					else
					{
						//new detection
						detected = hit.collider;
						scanProgress = 0;
					}
				}
				if (!loopingSource.isPlaying)
				{
					loopingSource.Play();
				}
			}
			else
			{
				// Losing the hit entirely drops the target and resets the progress.
				detected = null;
				scanProgress = 0;
				loopingSource.Stop();
			}

		}
	}


}
