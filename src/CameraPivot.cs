/*
 * Keeps this pivot on the NiceMouse and eases it toward the mouse's rotation. While Aim is held,
 * the mouse is locked and a scan camera turned by the movement axes is shown; on release, the
 * camera is hidden and straightened.
 */
using UnityEngine;

public class CameraPivot : MonoBehaviour
{
	public NiceMouse mouse;
	public Camera scanCamera;
	public float followSpeed = 5;
	public float scanSpeed = 90;
	[HideInInspector]
	public bool scanning;

	void Update()
	{
		scanning = Input.GetButton("Aim");
		mouse.locked = scanning;
		scanCamera.gameObject.SetActive(scanning);
		if (scanning)
		{
			Transform scan = scanCamera.transform;
			// Yaw turns about the mouse's up axis and pitch about the camera's own right axis; at
			// scanSpeed 90 and a 0.02 s frame, full input turns 1.8 degrees.
			scan.rotation = Quaternion.AngleAxis(Input.GetAxis("Horizontal") * scanSpeed * Time.deltaTime, mouse.transform.up)
				* Quaternion.AngleAxis(-Input.GetAxis("Vertical") * scanSpeed * Time.deltaTime, scan.right) * scan.rotation;
		}
		else
		{
			scanCamera.transform.localRotation = Quaternion.identity;
		}
	}

	void FixedUpdate()
	{
		transform.position = mouse.transform.position;
		// With followSpeed 5 and a 0.02 s step, t is 0.1, so each step closes a tenth of the
		// remaining angle.
		transform.rotation = Quaternion.Slerp(transform.rotation, mouse.transform.rotation, followSpeed * Time.fixedDeltaTime);
	}
}
