/*
 * Settings move as five ints under PlayerPrefs keys made of KEY plus the field name.
 * loadFromPlayerPrefs starts from the constructor's values, so each one is the fallback for a key
 * never written. saveToPlayerPrefs writes all five and flushes them with Save.
 */
using UnityEngine;

// The player's screen and sound settings (volumes 0..100), kept in PlayerPrefs. The current
// settings are the saved ones; what was never saved is the screen and quality Unity runs with
// and full volumes.
public class ConfigSettings
{
	public int resolutionIndex;
	public int isFullscreenIndex;
	public int qualityIndex;
	public int volume;
	public int seVolume;

	static string KEY = "Config.";

	public ConfigSettings()
	{
		// This must run before the default resolution index is read and before loading clamps
		// against the resolutions and qualities arrays; after its first run it returns at once.
		SelectableSettings.init();
		resolutionIndex = SelectableSettings.defaultResolutionIndex;
		isFullscreenIndex = Screen.fullScreen ? 1 : 0;
		qualityIndex = QualitySettings.GetQualityLevel();
		volume = 100;
		seVolume = 100;
	}

	/// <summary>
	/// Copies the five values only; unlike the other constructor, it does not call
	/// SelectableSettings.init.
	/// </summary>
	public ConfigSettings(ConfigSettings other)
	{
		copyFrom(other);
	}

	public static ConfigSettings getCurrentSettings()
	{
		return loadFromPlayerPrefs();
	}

	public static ConfigSettings loadFromPlayerPrefs()
	{
		ConfigSettings s = new ConfigSettings();
		// Clamping keeps a stale saved index in range: a saved 7 with five resolutions loads as 4.
		s.resolutionIndex = Mathf.Clamp(PlayerPrefs.GetInt(KEY + "resolutionIndex", s.resolutionIndex), 0, SelectableSettings.resolutions.Length - 1);
		s.isFullscreenIndex = Mathf.Clamp(PlayerPrefs.GetInt(KEY + "isFullscreenIndex", s.isFullscreenIndex), 0, 1);
		s.qualityIndex = Mathf.Clamp(PlayerPrefs.GetInt(KEY + "qualityIndex", s.qualityIndex), 0, SelectableSettings.qualities.Length - 1);
		s.volume = Mathf.Clamp(PlayerPrefs.GetInt(KEY + "volume", s.volume), 0, 100);
		s.seVolume = Mathf.Clamp(PlayerPrefs.GetInt(KEY + "seVolume", s.seVolume), 0, 100);
		return s;
	}

	public void saveToPlayerPrefs()
	{
		PlayerPrefs.SetInt(KEY + "resolutionIndex", resolutionIndex);
		PlayerPrefs.SetInt(KEY + "isFullscreenIndex", isFullscreenIndex);
		PlayerPrefs.SetInt(KEY + "qualityIndex", qualityIndex);
		PlayerPrefs.SetInt(KEY + "volume", volume);
		PlayerPrefs.SetInt(KEY + "seVolume", seVolume);
		PlayerPrefs.Save();
	}

	public void copyFrom(ConfigSettings other)
	{
		resolutionIndex = other.resolutionIndex;
		isFullscreenIndex = other.isFullscreenIndex;
		qualityIndex = other.qualityIndex;
		volume = other.volume;
		seVolume = other.seVolume;
	}

	public int getBGMVolume()
	{
		return volume;
	}

	public int getSEVolume()
	{
		return seVolume;
	}

	/// <summary>
	/// Writes only the full-screen key, so the other fields of this instance are not saved.
	/// </summary>
	public void applyFullScreenStateToPlayerPrefs(bool isFullscreen)
	{
		isFullscreenIndex = isFullscreen ? 1 : 0;
		PlayerPrefs.SetInt(KEY + "isFullscreenIndex", isFullscreenIndex);
		PlayerPrefs.Save();
	}
}
