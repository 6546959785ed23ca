using UnityEngine;

namespace PerformaceControllers
{
	/// <summary>
	/// Base class for components that rebuild their settings when the global graphics quality
	/// changes. Subclasses must call base.SetupQualityLevel first so qSettings holds the current
	/// quality before they switch on it.
	/// </summary>
	public class PerformaceController : MonoBehaviour
	{
		protected Settings.GFXSettings.Quality qSettings;
		
		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		protected virtual void Awake()
		{
			SetupQualityLevel();
		}

		/// <summary>
		/// This function is called when the object becomes enabled and active.
		/// </summary>
		void OnEnable()
		{
			Settings.GFXSettings.onQualityChanged += OnChangedQualitySettings;
		}

		/// <summary>
		/// This function is called when the behaviour becomes disabled or inactive.
		/// </summary>
		void OnDisable()
		{
			Settings.GFXSettings.onQualityChanged -= OnChangedQualitySettings;
		}

		/// <summary>
		/// Skips the rebuild when the quality level has not actually changed.
		/// </summary>
		void OnChangedQualitySettings()
		{
			if (qSettings != Settings.GFXSettings.quality)
			{
				SetupQualityLevel();
			}
		}

		protected virtual void SetupQualityLevel()
		{
			qSettings = Settings.GFXSettings.quality;
		}
	}
}
