using UnityEngine;

// What the config screen offers: the quality levels (the project's six, Fastest..Fantastic), windowed
// or full screen (index 0/1), and the screen's resolutions; the default one is the screen's size
// at the first init, or else the largest.
public static class SelectableSettings
{
	public static string[] qualities;
	public static bool[] isFullscreens;
	public static Resolution[] resolutions;
	public static int defaultResolutionIndex;

	public static int qualityFastestIndex = 0;
	public static int qualityFastIndex = 1;
	public static int qualitySimpleIndex = 2;
	public static int qualityGoodIndex = 3;
	public static int qualityBeautifulIndex = 4;
	public static int qualityFantasticIndex = 5;

	public static void init()
	{
		if (resolutions != null) return;
		qualities = QualitySettings.names;
		isFullscreens = new bool[] { false, true };
		resolutions = Screen.resolutions;
		defaultResolutionIndex = resolutions.Length - 1;
		for (int i = 0; i < resolutions.Length; i++) {
			if (resolutions[i].width == Screen.width && resolutions[i].height == Screen.height) defaultResolutionIndex = i;
		}
	}
}
