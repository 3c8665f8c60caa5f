/*
 * Sets one radius on all child sphere colliders at start. When the object is selected in the
 * editor, it draws its child transforms as a closed loop of lines, with a small wire sphere at
 * each node.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarAiPathController : MonoBehaviour
{
    List<Transform> nodes = new List<Transform>();
    public Color lineColor;
    public float breakZoonRadius;
    SphereCollider[] breakZoons;

    private void Start()
    {
        breakZoons = GetComponentsInChildren<SphereCollider>();

        // Every child SphereCollider gets the same radius, so any per-collider radius set in the
        // scene is overwritten.
        for (int i = 0; i < breakZoons.Length; i++)
        {
            breakZoons[i].radius = breakZoonRadius;
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = lineColor;

        Transform[] thisTransform = GetComponentsInChildren<Transform>();
        nodes = new List<Transform>();

        for (int i = 0; i < thisTransform.Length; i++)
        {
            // GetComponentsInChildren returns this object and every deeper descendant, so only the
            // parent is left out and nested children count as nodes too.
            if (thisTransform[i] != this.transform)
            {
                nodes.Add(thisTransform[i]);
            }
        }

        for (int i = 0; i < nodes.Count; i++)
        {
            Vector3 currentNode = nodes[i].position;
            Vector3 previousNode = Vector3.zero;

            // Node 0 is joined to the last node, which closes the loop; with a single node the
            // line starts at the world origin instead.
            if (i > 0)
            {
                previousNode = nodes[i - 1].position;
            }
            else if (i == 0 && nodes.Count > 1)
            {
                previousNode = nodes[nodes.Count - 1].position;
            }

            Gizmos.DrawLine(previousNode, currentNode);
            Gizmos.DrawWireSphere(currentNode, 0.3f);
        }
    }
}
