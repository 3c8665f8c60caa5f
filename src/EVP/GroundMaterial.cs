/*
 * Serializable settings for one kind of surface, which GroundMaterialManager finds through
 * physicMaterial. Grip, drag and surfaceType default to 1, 0.1 and Hard.
 */
using System;
using UnityEngine;

namespace EVP
{
    [Serializable]
    public class GroundMaterial
    {
        public PhysicMaterial physicMaterial;
        public TireMarksRenderer marksRenderer;
        public TireParticleEmitter particleEmitter;
        public enum SurfaceType
        {
            Hard,
            Soft
        };

        public float grip = 1.0f;
        public float drag = 0.1f; 
        public SurfaceType surfaceType = SurfaceType.Hard;
    }
}
