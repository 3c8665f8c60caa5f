/*
 * Plain data for one mark point: position, normal, tangent, intensity, lastIndex, posl and posr,
 * all starting at zero.
 */
using UnityEngine;

namespace EVP
{
    /// <summary>
    /// Each mark generator have a list of this points.
    /// </summary>
    public class MarkPoint
    {
        public Vector3 pos = Vector3.zero;
        public Vector3 normal = Vector3.zero;
        public Vector4 tangent = Vector4.zero;
        public float intensity;
        public int lastIndex;
        public Vector3 posl = Vector3.zero;
        public Vector3 posr = Vector3.zero;
    }
}
