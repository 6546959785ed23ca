/*
 * Serializable description of a tire model: the profile curves, reference radius and rim size, the
 * stretched and non-stretched base meshes, and a texture. Wheel reads it to shape and deform the
 * tire.
 */
using UnityEngine;
using System;

namespace Customization.Car
{
    [Serializable]
    public class TireSource
    {
        [Header("Shape")]
        public AnimationCurve curvature_normal = new AnimationCurve();
        public AnimationCurve curvature_streched = new AnimationCurve();
        /// <summary>
        /// Metres. 0.3048 m is 12 inches, the radius of a 24-inch tire.
        /// </summary>
        public float radius_metric = 0.3048f;
        [Range(0,1.5f)]
        public float shapeModifier;

        [Header("Rim Geometry")]
        public float baseRimDiameter = 18f;

        [Range(0.15f, 1f)]
        public float frontShapeRatio = 0.75f;

        public Mesh stretchedMesh;
        public Mesh nonStretchedMesh;

        public Texture tireTexture;


        /// <summary>
        /// The ratio is scaled by baseRimDiameter / 18. A ratio of 0.75 stays 0.75 on an 18-inch
        /// base rim and becomes 0.833 on a 20-inch one.
        /// </summary>
        public float frontShapeRatioUniform { get { return frontShapeRatio * baseRimDiameter / 18f; } }   
    }
}
