/*
 * A crate that rides along as a child with its collider off and a random texture. Detach drops it
 * as a free physics body and destroys it 10 seconds later.
 */
using UnityEngine;

public class MillitaryBoxController : MonoBehaviour
{
    private Rigidbody rb;
    private BoxCollider boxCollider;
    public Texture2D[] boxTextures;

    private MeshRenderer boxRenderer;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        boxCollider = GetComponent<BoxCollider>();
        boxRenderer = GetComponent<MeshRenderer>();
    }

    private void Start()
    {
        // With int arguments, Random.Range excludes the upper bound, so every index it returns is
        // valid.
        boxRenderer.material.mainTexture = boxTextures[Random.Range(0, boxTextures.Length)];
        boxCollider.enabled = false;
    }

    public void Detach()
    {
        transform.parent = null;
        boxCollider.enabled = true;
        rb.useGravity = true;
        rb.isKinematic = false;
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        Destroy(gameObject, 10f);
    }
}
