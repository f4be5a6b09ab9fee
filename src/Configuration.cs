/*
 * Global static settings: a render texture plus run and scan toggles, readable from anywhere.
 */
using UnityEngine;

public static class Configuration
{
	public static RenderTexture rtex;
	public static bool toggleRun;
	public static bool autoScan;
}
