/*
 * On scan, shows inputPrefab through ScanCanvas and subscribes Entered to its PasswordInput. A
 * matching entry activates activable, dismisses the canvas and plays success. Any other entry
 * resets the input and plays failure.
 */
using UnityEngine;
using UnityEngine.UI;

public class PasswordLock : Scannable
{

	public string password;
	public GameObject inputPrefab;
	PasswordInput passwordInput;
	public Activable activable;

	public AudioSource source;
	public AudioClip success;
	public AudioClip failure;

	public override void Scanned()
	{
		passwordInput = ScanCanvas.instance.Show(inputPrefab).GetComponent<PasswordInput>();
		passwordInput.inputDone += Entered;
	}

	public void Entered(string input)
	{
		if (input == password)
		{
			activable.Activate();
			ScanCanvas.instance.Dismiss();
			source.PlayOneShot(success);
		}
		else
		{
			passwordInput.Failure();
			source.PlayOneShot(failure);
		}
	}
}
