/*
 * Shows the graphics settings as a row of labels and lets each bound button cycle one option. On
 * activation ReadValues copies the indexes stored in player.settings.gfxSettings into the panel's
 * fields. Each change writes the new index back there, applies some of them to Unity's Screen or
 * QualitySettings, then calls UpdateGUI. UpdateGUI turns each index into text by translating the
 * option key through the collection for the language last passed to Translate; the resolution
 * label alone is shown untranslated.
 */
using AILocalization;
using LannoRen.Layout;
using AiDebug.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.Functionality.HUD
{
	public class GfxPanel : SubSettingsPanel, ITranslate
	{
		[SerializeField]
		private Text option_label_Resolution;
		[SerializeField]
		private LocalizedText option_label_Antialiasing;
		[SerializeField]
		private LocalizedText option_label_AmbientOcclusion;
		[SerializeField]
		private LocalizedText option_label_Bloom;
		[SerializeField]
		private LocalizedText option_label_Anistropic;
		[SerializeField]
		private LocalizedText option_label_Shadows;
		[SerializeField]
		private LocalizedText option_label_ShadowsResolution;
		[SerializeField]
		private LocalizedText option_label_VSync;
		[SerializeField]
		private LocalizedText option_label_Effects;
		/// <summary>
		/// Entries are translation keys for each option's label, and an array's length sets how
		/// many steps the matching Switch method takes before wrapping to index 0.
		/// </summary>
		public static readonly string[] antiAliasingOptions = new string[] { "off", "on" };
		public static readonly string[] ambientOcclusionOptions = new string[] { "off", "on" };
		public static readonly string[] bloomOptions = new string[] { "off", "on" };
		/// <summary>
		/// Order matters: the index is cast straight to AnisotropicFiltering, so 0, 1, 2 become
		/// Disable, Enable, ForceEnable.
		/// </summary>
		public static readonly string[] anisotropicTexturesOptions = new string[] { "off", "low", "high" };
		public static readonly string[] shadowsOptions = new string[] { "off", "hard", "soft" };
		/// <summary>
		/// Also cast by index, to ShadowResolution: 0 to 3 give Low, Medium, High, VeryHigh.
		/// </summary>
		public static readonly string[] shadowsResolutionOptions = new string[] { "low", "medium", "high", "very high" };
		public static readonly string[] vSyncOptions = new string[] { "off", "on" };
		public static readonly string[] effectsOptions = new string[] { "off", "low", "high" };

		/// <summary>
		/// Does nothing without a player. If no translation collection is named lastLanguageName,
		/// it logs and returns before touching any label, so the texts keep what they showed last.
		/// </summary>
		private void UpdateGUI()
		{
			if (player != null)
			{
				TranslationCollection translationCollection = localization.translationCollections.Find((TranslationCollection x) => x.name == lastLanguageName);
				if (translationCollection == null)
				{
					Debux.Log("cant find translation :((".ToRichString(4, true, 15));
					return;
				}

				// The stored index must lie within the list GetAllScreenResolution returns.
				option_label_Resolution.text = resolutionOptions[currentResolutionOption];
				option_label_Resolution.text = option_label_Resolution.text.ToUpper();

				// Every option then follows two steps: translate the key picked by the index, e.g.
				// shadows index 2 gives "soft", then call ReCapitalization on the label.
				option_label_Antialiasing.text = translationCollection.Translate(antiAliasingOptions[currentAntialiasingOption]);
				option_label_Antialiasing.ReCapitalization();

				option_label_AmbientOcclusion.text = translationCollection.Translate(ambientOcclusionOptions[currentAmbientOcclusionOption]);
				option_label_AmbientOcclusion.ReCapitalization();

				option_label_Bloom.text = translationCollection.Translate(bloomOptions[currentBloomOption]);
				option_label_Bloom.ReCapitalization();

				option_label_Anistropic.text = translationCollection.Translate(anisotropicTexturesOptions[curretnAnisotropicTextureOption]);
				option_label_Anistropic.ReCapitalization();

				option_label_Shadows.text = translationCollection.Translate(shadowsOptions[currentShadowsOption]);
				option_label_Shadows.ReCapitalization();

				option_label_ShadowsResolution.text = translationCollection.Translate(shadowsResolutionOptions[currentShadowsResolutionOption]);
				option_label_ShadowsResolution.ReCapitalization();

				option_label_VSync.text = translationCollection.Translate(vSyncOptions[currentVSyncOption]);
				option_label_VSync.ReCapitalization();

				option_label_Effects.text = translationCollection.Translate(effectsOptions[currentEffectsOption]);
				option_label_Effects.ReCapitalization();
			}

		}

		/// <summary>
		/// Fetched again on each read, so UpdateGUI and SwitchResolutionOptions see the current
		/// list.
		/// </summary>
		public string[] resolutionOptions
		{
			get
			{
				return player.settings.gfxSettings.GetAllScreenResolution();
			}
		}

		/// <summary>
		/// Reads player without a null check, so the panel needs a player before activation.
		/// </summary>
		private void ReadValues()
		{
			currentResolutionOption = player.settings.gfxSettings.resolution;
			currentAntialiasingOption = player.settings.gfxSettings.anitaliasing;
			currentAmbientOcclusionOption = player.settings.gfxSettings.ambientOcclusion;
			currentBloomOption = player.settings.gfxSettings.bloom;
			curretnAnisotropicTextureOption = player.settings.gfxSettings.anistropicTextures;
			currentShadowsOption = player.settings.gfxSettings.shadows;
			currentShadowsResolutionOption = player.settings.gfxSettings.shadowsResolution;
			currentVSyncOption = player.settings.gfxSettings.vSync;
			currentEffectsOption = player.settings.gfxSettings.effects;

			UpdateGUI();
		}

		/// <summary>
		/// The panel's working copy of the indexes, written back to gfxSettings on every change.
		/// </summary>
		private int currentResolutionOption;
		private int currentAntialiasingOption;
		private int currentAmbientOcclusionOption;
		private int currentBloomOption;
		private int curretnAnisotropicTextureOption;
		private int currentShadowsOption;
		private int currentShadowsResolutionOption;
		private int currentVSyncOption;
		private int currentEffectsOption;

		[System.NonSerialized]
		private string lastLanguageName = string.Empty;
		public Localization localization;

		/// <summary>
		/// Remembers the language and relabels at once, so a language switch while shown updates
		/// the texts.
		/// </summary>
		public void Translate(LocalizationController root)
		{
			lastLanguageName = root.language;

			UpdateGUI();
		}

		/// <summary>
		/// Wraps from the last resolution to the first, stores it and applies it full screen using
		/// the width and height gfxSettings gives for that index. Ignored while the panel is not
		/// activated.
		/// </summary>
		[SmartEventBinding]
		public void SwitchResolutionOptions()
		{
			if (!IsActivated)
				return;

			currentResolutionOption = (currentResolutionOption + 1) % resolutionOptions.Length;
			player.settings.gfxSettings.resolution = currentResolutionOption;

			Resolution r = player.settings.gfxSettings.GetScreenResolution(currentResolutionOption);

			Screen.SetResolution(r.width, r.height, true);

			UpdateGUI();
		}

		/// <summary>
		/// Every switch steps its index modulo the option count, saves it and relabels. This one
		/// and the ambient occlusion, bloom, shadows and effects switches only store the value.
		/// </summary>
		[SmartEventBinding]
		public void SwitchAntiAliasingOptions()
		{
			if (!IsActivated)
				return;

			currentAntialiasingOption = (currentAntialiasingOption + 1) % antiAliasingOptions.Length;
			player.settings.gfxSettings.anitaliasing = currentAntialiasingOption;

			UpdateGUI();
		}

		[SmartEventBinding]
		public void SwitchAmbientOcclusionOptions()
		{
			if (!IsActivated)
				return;

			currentAmbientOcclusionOption = (currentAmbientOcclusionOption + 1) % ambientOcclusionOptions.Length;
			player.settings.gfxSettings.ambientOcclusion = currentAmbientOcclusionOption;

			UpdateGUI();
		}

		[SmartEventBinding]
		public void SwitchBloomOptions()
		{
			if (!IsActivated)
				return;

			currentBloomOption = (currentBloomOption + 1) % bloomOptions.Length;
			player.settings.gfxSettings.bloom = currentBloomOption;

			UpdateGUI();
		}

		/// <summary>
		/// Also applied to QualitySettings; e.g. from high (2), (2 + 1) % 3 = 0 casts to Disable.
		/// </summary>
		[SmartEventBinding]
		public void SwitchAnistropicTextureOptions()
		{
			if (!IsActivated)
				return;

			curretnAnisotropicTextureOption = (curretnAnisotropicTextureOption + 1) % anisotropicTexturesOptions.Length;
			player.settings.gfxSettings.anistropicTextures = curretnAnisotropicTextureOption;

			QualitySettings.anisotropicFiltering = (AnisotropicFiltering)curretnAnisotropicTextureOption;

			UpdateGUI();
		}

		[SmartEventBinding]
		public void SwitchShadowsOptions()
		{
			if (!IsActivated)
				return;

			currentShadowsOption = (currentShadowsOption + 1) % shadowsOptions.Length;
			player.settings.gfxSettings.shadows = currentShadowsOption;

			UpdateGUI();
		}

		/// <summary>
		/// From very high, (3 + 1) % 4 = 0 returns to low.
		/// </summary>
		[SmartEventBinding]
		public void SwitchShadowsResolutionOptions()
		{
			if (!IsActivated)
				return;

			currentShadowsResolutionOption = (currentShadowsResolutionOption + 1) % shadowsResolutionOptions.Length;
			player.settings.gfxSettings.shadowsResolution = currentShadowsResolutionOption;

			QualitySettings.shadowResolution = (ShadowResolution)currentShadowsResolutionOption;

			UpdateGUI();
		}

		/// <summary>
		/// Toggles 0 and 1, used directly as vSyncCount: 0 is off, 1 syncs every vertical blank.
		/// </summary>
		[SmartEventBinding]
		public void SwitchVSyncOptions()
		{
			if (!IsActivated)
				return;

			currentVSyncOption = (currentVSyncOption + 1) % vSyncOptions.Length;
			player.settings.gfxSettings.vSync = currentVSyncOption;

			QualitySettings.vSyncCount = currentVSyncOption;

			UpdateGUI();
		}

		[SmartEventBinding]
		public void SwitchEffectsOptions()
		{
			if (!IsActivated)
				return;

			currentEffectsOption = (currentEffectsOption + 1) % effectsOptions.Length;
			player.settings.gfxSettings.effects = currentEffectsOption;

			UpdateGUI();
		}

		/// <summary>
		/// Re-reads the saved values each time the panel opens, after base activation.
		/// </summary>
		protected override void OnActivate(bool instant = true)
		{
			base.OnActivate(instant);

			ReadValues();
		}
	}
}
