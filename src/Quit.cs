/*
 * Exits the application through Application.Quit whenever DoIt is called.
 */
using UnityEngine;
public class Quit : MonoBehaviour
{
	public void DoIt()
	{
		Application.Quit();
	}
}
