/*
 * Sizes the object's sphere collider to Radius when the object starts.
 */
using UnityEngine;

public class ExplosionOverlap : MonoBehaviour
{
    public float Radius = 5f;

    void Start()
    {
        gameObject.GetComponent<SphereCollider>().radius = Radius;
    }
}
