using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Added to each physics part at play: joins it to the axes it lies on. CantCut parts are left whole by the slicer.
/// </summary>
public class RodScript : MonoBehaviour
{
    public List<Rigidbody2D> CandidateAxisRigs = new List<Rigidbody2D>();
    public bool CantCut;

    public void MakeJoint()
    {
        Collider2D[] cols = GetComponents<Collider2D>();
        foreach (Rigidbody2D axis in CandidateAxisRigs)
        {
            if (!axis)
            {
                continue;
            }

            Vector2 center = axis.transform.position;
            foreach (Collider2D col in cols)
            {
                if (col.OverlapPoint(center))
                {
                    HingeJoint2D joint = gameObject.AddComponent<HingeJoint2D>();
                    joint.connectedBody = axis;
                    joint.anchor = transform.InverseTransformPoint(center);
                    joint.connectedAnchor = Vector2.zero;
                    break;
                }
            }
        }
    }
}
