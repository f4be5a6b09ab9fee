/*
 * Loads the scene at build index targetScene, replacing the open scenes, when Go is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneControl : MonoBehaviour
{
	public int targetScene = 1;
    public void Go()
	{
		SceneManager.LoadScene(targetScene);
	}
}
