/*
 * Shows infotext as plain text on the scan canvas when scanned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleInfo : Scannable
{
	
	[Multiline]
	[TextArea(3, 10)]
	public string infotext;
	public override void Scanned()
	{
		ScanCanvas.instance.Show(infotext);
	}
}
