using UnityEngine;

namespace meldefen.Regiments.Settings
{
	/// <summary>
	/// Vertical sync limiter settings updater.
	/// </summary>
	public class VSyncSettingsUpdater : MonoBehaviour
	{
		#region Private Fields
		private float[] frameTimings;
		private int counter;

		private const int counterLength = 20;
		private const int borderValue = 3;

		#endregion

		#region Regular Methods
		private void Start()
		{
			// Prepare the frame time counter
			counter = 0;
			// Holds the last 20 frame times in a ring buffer. Slots not yet filled stay at 0 and
			// count as fast frames.
			frameTimings = new float[counterLength];
		}

		private void Update()
		{
			// Until the settings manager is initialised, no timing is recorded and vSyncCount is
			// not changed.
			if (!SettingsManager.active.isInit) return;

			// Measure the previous frame time
			frameTimings [counter] = Time.unscaledDeltaTime;
			// Wraps the index, so the buffer always holds the most recent counterLength frames.
			counter = (counter + 1) % frameTimings.Length;

			var settings = SettingsManager.active.videoSettings;
			int counts = settings.VSyncCount;

			// Early exit if no vsync
			if (counts == 0) {
				QualitySettings.vSyncCount = 0;
				return;
			}

			// Calculate the target framerate and desired actual one
			int refreshRate = settings.resolution.refreshRate;
			// Integer division: 60 Hz with a count of 2 gives 30 fps. A refresh rate of 0 gives 0,
			// and the frame-time check then treats the rate as unreachable and turns vsync off.
			int targetRate = refreshRate / counts;

			// Compare frame times to see if we are actually able to reach the target framerate
			if (IsFPSEnough (targetRate))
				QualitySettings.vSyncCount = counts;
			else
				QualitySettings.vSyncCount = 0;
		}

		private bool IsFPSEnough(float targetRate)
		{
			int count = 0;
			// With targetRate 60, the desired frame time is about 16.7 ms, so any frame of 17.5 ms
			// or more counts as slow.
			float desiredFrameTime = 1.0f / targetRate;

			// Count the number of frames that are lower than the expected ones
			for (int i = 0; i < frameTimings.Length; i++) {
				// The 5% margin keeps normal jitter from being counted as a slow frame.
				if (frameTimings [i] >= desiredFrameTime * 1.05f)
					count++;
			}

			// Check if the count is within a limit
			return count < borderValue;
		}


		#endregion

	}
}
