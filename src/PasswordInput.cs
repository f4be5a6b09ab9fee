/*
 * Builds a string from characters passed to InputChar and shows one star per character. Once the
 * string reaches length characters it is handed to inputDone. Failure clears the string and the
 * stars and shows incorrectPrompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class PasswordInput : MonoBehaviour {

	public int length = 4;
	public delegate void InputAction(string input);
	public InputAction inputDone;
	string input = string.Empty;
	public Text stars;
	public GameObject incorrectPrompt;
	Button lastFocused;
	Button[] buttons;
	void Start()
	{
		buttons = GetComponentsInChildren<Button>();
		buttons[0].Select();
	}

	public void InputChar(string c)
	{
		incorrectPrompt.SetActive(false);
		input += c;
		stars.text += "*";
		if (input.Length >= length)
		{
			inputDone(input);
		}
	}

	public void Failure()
	{
		input = string.Empty;
		stars.text = string.Empty;
		incorrectPrompt.SetActive(true);
	}
}
