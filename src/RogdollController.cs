/*
 * Settles a ragdoll. It collects every child rigidbody, waits until this object collides with a
 * Road or Terrain object, then one second later makes them all kinematic, so physics stops moving
 * the limbs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RogdollController : MonoBehaviour
{
    public Rigidbody[] rigidbodies;
    public Collider[] colliders;
    public bool grounded;

    private void Start()
    {
        rigidbodies = GetComponentsInChildren<Rigidbody>();
        colliders = GetComponentsInChildren<Collider>();

        StartCoroutine(SetKinematicTrue());
    }

    IEnumerator SetKinematicTrue()
    {
        while (!grounded)
        {
            // Polls once per frame until OnCollisionEnter sets grounded.
            yield return null;
        }

        // The one-second pause lets the limbs come to rest on the ground before they are frozen.
        yield return new WaitForSeconds(1.0f);
        foreach (Rigidbody rb in rigidbodies)
        {
            rb.isKinematic = true;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Road") || other.gameObject.CompareTag("Terrain"))
        {
            grounded = true;
        }
    }
}
