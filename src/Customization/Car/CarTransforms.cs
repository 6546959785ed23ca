/*
 * Holds a car model's key transforms: body, colliders, exhaust spawners and the four wheels. Each
 * time it is enabled, it hands the global gameplay cubemap to every mesh renderer beneath it, and
 * gives tires a different setting instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Customization.Car
{
    public class CarTransforms : MonoBehaviour
    {
        public CarEngineSoundProperties carEngineSoundProperties;
        [Header("Roots")]
        public Transform body;
        public Transform colliders;
        public List<Transform> exhaustParticleSpawners;

        [Header("wheels")]
        public Transform w_fl;
        public Transform w_fr;
        public Transform w_rl;
        public Transform w_rr;

        private void OnEnable()
        {
            this.SetupReflectionProbe(SingletonBehaviour<Gameplay.GlobalAssets>.instance.gameplayCubeMap);
        }

        private void SetupReflectionProbe(Texture reflectionProbe)
        {
            if (reflectionProbe != null)
            {
                // Passing true includes inactive children, so parts hidden at enable time are set
                // up too.
                var renderers = base.GetComponentsInChildren<MeshRenderer>(true);

                foreach (var renderer in renderers )
                {
                    if (renderer.sharedMaterial.shader.name != "Ai Vehicle/Tire")
                    {
                        var mpb = new MaterialPropertyBlock();
                        // Reading the existing block first keeps values that other code placed on
                        // the renderer.
                        renderer.GetPropertyBlock(mpb);
                        mpb.SetTexture("_Cube", reflectionProbe);
                        mpb.SetTexture("_HighLightsCube", reflectionProbe);
                        renderer.SetPropertyBlock(mpb);
                    }
                    else
                    {
                        var mpb2 = new MaterialPropertyBlock();
                        renderer.GetPropertyBlock(mpb2);
                        // Renderers using the tire shader get _R set to 2 and no cubemap.
                        mpb2.SetFloat("_R", 2);
                        renderer.SetPropertyBlock(mpb2);
                    }
                }
            }
        }
    }
}
