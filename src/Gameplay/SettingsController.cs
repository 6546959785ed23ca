/*
 * Groups a player's camera, audio, gameplay, steering and graphics settings behind Settings, whose
 * getters create each sub-object on first access. The Settings constructor calls Load right away,
 * so every sub-object is built and filled from preffsController while the Player is being
 * constructed. Save writes each sub-object and the language back. Camera and audio values are
 * stored as floats and the hood view flag as an int.
 */
using UnityEngine;

namespace Gameplay
{
    public class CameraSettings
    {
        public const float defaultPitch = 0.5f;
        public const float defaultHeight = 0.25f;
        public const float defaultDistance = 0.2f;
        Player player;
        public float height;
        public float lookHeight;
        public float distance;
        public bool hoodView = false;

        public CameraSettings(Player player)
        {
            this.player = player;
        }

        public void Load()
        {
            height = player.preffsController.Float.Get("cam_height", defaultHeight);
            // lookHeight takes defaultPitch as its default.
            lookHeight = player.preffsController.Float.Get("cam_look", defaultPitch);
            distance = player.preffsController.Float.Get("cam_distance", defaultDistance);
            // Only a stored 1 counts as true; Save writes 1 or 0.
            hoodView = player.preffsController.Int.Get("cam_hood", 0) == 1;
        }

        public void Save()
        {
            player.preffsController.Float.Set("cam_height", height);
            player.preffsController.Float.Set("cam_look", lookHeight);
            player.preffsController.Float.Set("cam_distance", distance);
            player.preffsController.Int.Set("cam_hood", hoodView ? 1 : 0);
        }
    }

    public class AudioSettings
    {
        public const float defaultMusic = 0.8f;
        public const float defaultEffects = 0.8f;
        Player player;
        public float music;
        public float effects;
        public float gui;
        public AudioSettings(Player player)
        {
            this.player = player;
        }

        public void Load()
        {
            music = player.preffsController.Float.Get("audio_music", defaultMusic);
            effects = player.preffsController.Float.Get("audio_effects", defaultEffects);
        }

        public void Save()
        {
            player.preffsController.Float.Set("audio_music", music);
            player.preffsController.Float.Set("audio_effects", effects);
        }
    }

    public class Settings
    {
        Player player;

        #region fields
        public static bool isLanguageSet = false;
        string m_language = "angielski";

        public string language
        {
            get { return m_language; }
            // Every assignment, including those made in Load, also passes the value to
            // AILocalization.GlobalController.SetLanguage.
            set { m_language = value; AILocalization.GlobalController.SetLanguage(value); }
        }


        private GFXSettings m_GfxSettings;

        public GFXSettings gfxSettings
        {
            get
            {
                // Created on first access and then reused. The four getters below follow the same
                // pattern, so every sub-object exists once Load has touched it.
                if (m_GfxSettings == null)
                {
                    m_GfxSettings = new GFXSettings(player);
                }
                return m_GfxSettings;
            }
        }

        private SteeringSettings m_steering;
        public SteeringSettings steering
        {
            get
            {
                if (m_steering == null)
                {
                    m_steering = new SteeringSettings(player);
                }
                return m_steering;
            }
        }

        private GameplaySettings m_difficulty;
        public GameplaySettings gameplay
        {
            get
            {
                if (m_difficulty == null)
                {
                    m_difficulty = new GameplaySettings(player);
                }
                return m_difficulty;
            }
        }

        private CameraSettings m_camera;
        public CameraSettings camera
        {
            get
            {
                if (m_camera == null)
                {
                    m_camera = new CameraSettings(player);
                }
                return m_camera;
            }
        }

        private AudioSettings m_audio;
        public AudioSettings audio
        {
            get
            {
                if (m_audio == null)
                {
                    m_audio = new AudioSettings(player);
                }
                return m_audio;
            }
        }



        #endregion

        #region public methods
        public Settings(Player player)
        {
            this.player = player;
            // Because Load runs in the constructor, the Player must already have its playerId and
            // preffsController when it builds Settings.
            Load();
        }
        public void Load()
        {

            this.camera.Load();
            this.gameplay.Load();
            this.steering.Load();
            this.gfxSettings.Load();
            this.audio.Load();
            // Only player 0 handles the language. Before the first save, wasLoadedOnce is false
            // and the language comes from SteamFunctions when SteamManager is initialized;
            // otherwise it keeps the field's default. After player 0 has saved once, the stored
            // "language" value is used instead.
            if (player.playerId == 0)
            {
                if (player.preffsController.Bool.Get("wasLoadedOnce", false) == false)
                {
                    if (SteamManager.Initialized)
                    {
                        this.language = SteamFunctions.GetPlayerLanguage();
                    }
                }
                else
                {
                    this.language = player.preffsController.String.Get("language", "angielski");
                }
            }
        }

        public void Save()
        {
            // Writes in a different order from Load, which has no effect because every setting
            // uses its own key.
            camera.Save();
            gameplay.Save();
            steering.Save();
            audio.Save();
            gfxSettings.Save();
            // Every player stores a language, but Load reads it back only for player 0. Setting
            // wasLoadedOnce makes player 0's next Load use the stored value instead of asking
            // SteamFunctions.
            player.preffsController.String.Set("language", language);
            if (player.playerId == 0) 
            {
                player.preffsController.Bool.Set("wasLoadedOnce", true);
            }
        }
        #endregion
    }

}
