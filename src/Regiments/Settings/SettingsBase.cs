using Sirenix.OdinInspector;
using UnityEngine;

namespace meldefen.Regiments.Settings
{
	/// <summary>
	/// Base class for all settings classes. Uses Odin's SerializedScriptableObject class.
	/// </summary>
	public abstract class SettingsBase : SerializedScriptableObject
	{
		/// <summary>
		/// Saves the settings to PlayerPrefs.
		/// </summary>
		public abstract void SaveToPrefs();
		/// <summary>
		/// Loads the settings from PlayerPrefs.
		/// </summary>
		public abstract void LoadFromPrefs();
		/// <summary>
		/// Applies the settings.
		/// </summary>
		public abstract void Apply();
		/// <summary>
		/// Restores default settings.
		/// </summary>
		public abstract void RestoreDefaults();

		/// <summary>
		/// Utility method for retrieving PlayerPrefs int data.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="name">Name.</param>
		/// <param name="defaultValue">Default value.</param>
		protected virtual int GetInt(string name, int defaultValue)
		{
			return PlayerPrefs.GetInt(name, defaultValue);
		}

		/// <summary>
		/// Utility method for retrieving PlayerPrefs int data with min and max clamping.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="name">Name.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <param name="min">Minimum.</param>
		/// <param name="max">Max.</param>
		protected virtual int GetInt(string name, int defaultValue, int min, int max)
		{
			// The clamp runs after the lookup, so a stored value and the default are both forced
			// into [min, max]. With min 0 and max 3, a stored 7 comes back as 3.
			return Mathf.Clamp(GetInt(name, defaultValue), min, max);
		}

		/// <summary>
		/// Utility method for retrieving PlayerPrefs bool data.
		/// </summary>
		/// <returns>The int as bool.</returns>
		/// <param name="name">Name.</param>
		/// <param name="defaultValue">Default value.</param>
		protected virtual bool GetIntAsBool(string name, bool defaultValue)
		{
			// -1 marks a missing key. Any stored value other than 0 or 1, including -1 itself,
			// also returns the default instead of being read as true.
			int val = PlayerPrefs.GetInt(name, -1);
			if (val == 0) return false;
			else if (val == 1) return true;
			return defaultValue;
		}

		/// <summary>
		/// Utility method for retrieving PlayerPrefs float data.
		/// </summary>
		/// <returns>The float.</returns>
		/// <param name="name">Name.</param>
		/// <param name="defaultValue">Default value.</param>
		protected virtual float GetFloat(string name, float defaultValue)
		{
			return PlayerPrefs.GetFloat(name, defaultValue);
		}

		/// <summary>
		/// Utility method for retrieving PlayerPrefs float data with min and max clamping.
		/// </summary>
		/// <returns>The float.</returns>
		/// <param name="name">Name.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <param name="min">Minimum.</param>
		/// <param name="max">Max.</param>
		protected virtual float GetFloat(string name, float defaultValue, float min, float max)
		{
			// A NaN read from prefs is not guaranteed to be caught by the clamp.
			return Mathf.Clamp(GetFloat(name, defaultValue), min, max);
		}
	}
}
