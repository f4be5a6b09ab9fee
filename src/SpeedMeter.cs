/*
 * Shows mouse.speedBuildup as a whole percentage each frame and colours it goSlowColor below 1%,
 * goFastColor above 95%, and otherwise its starting colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class SpeedMeter : MonoBehaviour
{

	public NiceMouse mouse;
	public Text text;
	Color originalColor;
	public Color goFastColor;
	public Color goSlowColor;
	StringBuilder strbuilder = new StringBuilder();
	void Start()
	{
		originalColor = text.color;
	}
	void Update()
	{
		// The cast truncates, so 0.957 gives 95, which is not above 95 and keeps the starting
		// colour.
		int meter = (int)(mouse.speedBuildup * 100);
		strbuilder.Length = 0;
		strbuilder.Append(string.Format("{0}%", meter));
		text.text = strbuilder.ToString();
		if (meter < 1)
			text.color = goSlowColor;
		else if (meter > 95)
		{
			text.color = goFastColor;
		}
		else
		{
			text.color = originalColor;
		}
	}
}
