/*
 * Pushes each collider within Radius whose own object has a Rigidbody, once, on the frame the
 * explosion starts. It uses Unity's explosion force with an upward lift, then disables the sphere
 * collider.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class ExplosionPhysics : MonoBehaviour
{
    public float Radius = 5f;
    public float Power = 10f;
    public float UpWard = 10f;

    public ForceMode ForceModel;

    void Start()
    {
        Vector3 explosionPosition = transform.position;

        Collider[] colliders = Physics.OverlapSphere(explosionPosition, Radius);
        foreach (Collider hit in colliders)
        {
            // A rigidbody on a parent object is not pushed, because only the collider's own object
            // is searched.
            Rigidbody rb = hit.GetComponent<Rigidbody>();

            if (rb != null)
                rb.AddExplosionForce(Power, explosionPosition, Radius, UpWard, ForceModel);
            
            // These lines sit inside the loop, so when nothing overlaps, the collider keeps its
            // radius and enabled state.
            GetComponent<SphereCollider>().radius = Radius;
            GetComponent<SphereCollider>().enabled = (false);
        }
    }
}
