/*
 * Toggles menu each time the Quit input button is pressed, giving focus to its first child button
 * whenever the menu becomes visible.
 */
using UnityEngine;
using UnityEngine.UI;
public class QuitMenu : MonoBehaviour
{
	public GameObject menu;
	void Update()
	{
		if(Input.GetButtonDown("Quit"))
		{
			menu.SetActive(!menu.activeSelf);
			if(menu.activeSelf)
			{
				Button[] buttons = menu.GetComponentsInChildren<Button>();
				buttons[0].Select();
			}
		}
	}
}
