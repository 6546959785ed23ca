/*
 * Holds a player's graphics options as integers and lists the display's supported resolutions.
 * Load fills each field from the player's preffsController with a per-key default, and Save writes
 * it back under the same key, so the two key lists must stay paired. Both resolution helpers
 * reverse Screen.resolutions, so entry i of GetAllScreenResolution describes the mode that
 * GetScreenResolution(i) returns. Nothing in this class applies the values to the engine.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Gameplay
{
    public class GFXSettings
    {
        private Player player;
        public int resolution;
        public int anitaliasing;
        public int ambientOcclusion;
        public int anistropicTextures;
        public int bloom;
        public int shadows;
        public int shadowsResolution;
        public int vSync;
        public int effects;

        public GFXSettings(Player player)
        {
            this.player = player;
        }

        public string GetCurrentScreenResolution()
        {
            Resolution res = Screen.currentResolution;
            // Formats without spaces, e.g. "1920x1080", so the result does not string-match
            // entries of GetAllScreenResolution, which use "1920 x 1080".
            return "" + res.width + "x" + res.height;
        }

        public Resolution GetScreenResolution(int i)
        {
            // Indexes the reversed list. With three modes A, B, C, i = 0 returns C and i = 2
            // returns A. An out-of-range or negative i returns default(Resolution), with zero
            // width and height, instead of throwing.
            return Screen.resolutions.Reverse().ElementAtOrDefault(i);
        }

        public string[] GetAllScreenResolution()
        {
            Resolution[] res = Screen.resolutions;
            List<string> resStr = new List<string>();
            foreach (Resolution r in res)
            {
                resStr.Add("" + r.width + " x " + r.height);
            }
            resStr.Reverse();
            return resStr.ToArray();
        }

        public int GetScreenResolutionsCount()
        {
            return Screen.resolutions.Length;
        }


        public void Load()
        {
            // When a key is missing, resolution, bloom and vSync default to 0, shadowsResolution
            // defaults to 2 and the rest default to 1.
            resolution = player.preffsController.Int.Get("resolution", 0);
            anitaliasing = player.preffsController.Int.Get("anitaliasing", 1);
            ambientOcclusion = player.preffsController.Int.Get("ambientOcclusion", 1);
            anistropicTextures = player.preffsController.Int.Get("anistropicTextures", 1);
            bloom = player.preffsController.Int.Get("bloom", 0);
            shadows = player.preffsController.Int.Get("shadows", 1);
            shadowsResolution = player.preffsController.Int.Get("shadowsResolution", 2);
            vSync = player.preffsController.Int.Get("vSync", 0);
            effects = player.preffsController.Int.Get("effects", 1);

        }
        public void Save()
        {
            player.preffsController.Int.Set("resolution", resolution);
            player.preffsController.Int.Set("anitaliasing", anitaliasing);
            player.preffsController.Int.Set("ambientOcclusion", ambientOcclusion);
            player.preffsController.Int.Set("anistropicTextures", anistropicTextures);
            player.preffsController.Int.Set("bloom", bloom);
            player.preffsController.Int.Set("shadows", shadows);
            player.preffsController.Int.Set("shadowsResolution", shadowsResolution);
            player.preffsController.Int.Set("vSync", vSync);
            player.preffsController.Int.Set("effects", effects);

        }
    }
}
