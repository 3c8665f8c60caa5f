/*
 * Maps a PhysicMaterial to its GroundMaterial settings from an array set in the Inspector.
 */
using UnityEngine;

namespace EVP{
    /// <summary>
    /// Store data about physic material and emission info (particle, mark).
    /// </summary>
    public class GroundMaterialManager : MonoBehaviour {
        public GroundMaterial[] groundMaterials = new GroundMaterial[0];

        public GroundMaterial GetGroundMaterial(PhysicMaterial physicMaterial)
        {
            // Linear search by reference; if two entries share a material, the first one wins.
            for (int i =0, imax = groundMaterials.Length; i<imax; ++i)
            {
                if(groundMaterials[i].physicMaterial == physicMaterial)
                {
                    return groundMaterials[i];
                }
            }
            // When nothing matches, including when the array is empty, this returns null.
            return default (GroundMaterial);
        }
    }
}
