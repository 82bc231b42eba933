using UnityEngine;

/// <summary>
/// On axes: kinematic while editing, dynamic in play, turning at the kept speed.
/// </summary>
public class OffKineScript : MonoBehaviour
{
    [HideInInspector]
    public float Speed;

    private bool isPlaying;

    public void Rotate(float speed)
    {
        Speed = speed;
    }

    public void Weight(int w)
    {
        GetComponent<Rigidbody2D>().mass = w;
    }

    public void OffKine()
    {
        GetComponent<Rigidbody2D>().isKinematic = false;
        isPlaying = true;
    }

    void FixedUpdate()
    {
        // Like RodRotation, a turning axis keeps its speed in play.
        if (isPlaying && Speed != 0)
        {
            GetComponent<Rigidbody2D>().angularVelocity = Speed;
        }
    }
}
