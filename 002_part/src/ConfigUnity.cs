/*
 * Every getter reloads the settings from PlayerPrefs, so the last saved values are what is
 * applied. Volumes are divided by 100.0f, so a saved 75 becomes 0.75.
 */
using UnityEngine;

// Applies the current ConfigSettings to the engine: volumes (0..1), screen and quality.
public static class ConfigUnity
{
	public static float getCurrentBGMVolume()
	{
		return ConfigSettings.getCurrentSettings().getBGMVolume() / 100.0f;
	}

	public static float getCurrentSEVolume()
	{
		return ConfigSettings.getCurrentSettings().getSEVolume() / 100.0f;
	}

	public static void applySEVolumeToButtonSoundObjects(GameObject[] buttons)
	{
		float v = getCurrentSEVolume();
		foreach (GameObject button in buttons) {
			button.SendMessage("SetVolume", v, SendMessageOptions.DontRequireReceiver);
		}
	}

	// The full-screen state can change outside the config screen (Alt+Enter): in full screen the
	// saved resolution follows the screen's.
	public static void changeParametersAccordingToFullscMode()
	{
		// In windowed mode the saved resolution is kept. In full screen, a resolution that matches
		// the screen size and differs from the stored index is saved.
		if (!Screen.fullScreen) return;
		ConfigSettings s = ConfigSettings.getCurrentSettings();
		for (int i = 0; i < SelectableSettings.resolutions.Length; i++) {
			Resolution r = SelectableSettings.resolutions[i];
			if (r.width == Screen.width && r.height == Screen.height && s.resolutionIndex != i) {
				s.resolutionIndex = i;
				s.saveToPlayerPrefs();
			}
		}
	}

	public static void changeUnityStatusFromDefaultConfigSettings()
	{
		changeUnityStatusByConfigSettings(ConfigSettings.getCurrentSettings());
	}

	public static bool isChangingStatusRequired(ConfigSettings before, ConfigSettings after)
	{
		// A null on either side counts as a change, so a first application always goes through.
		return before == null || after == null
			|| before.resolutionIndex != after.resolutionIndex
			|| before.isFullscreenIndex != after.isFullscreenIndex
			|| before.qualityIndex != after.qualityIndex;
	}

	public static void changeUnityStatusByConfigSettings(ConfigSettings s)
	{
		SelectableSettings.init();
		// These indices are used without clamping, so they must already be in range, as
		// loadFromPlayerPrefs leaves them.
		Resolution r = SelectableSettings.resolutions[s.resolutionIndex];
		Screen.SetResolution(r.width, r.height, SelectableSettings.isFullscreens[s.isFullscreenIndex]);
		QualitySettings.SetQualityLevel(s.qualityIndex);
	}
}
