/*
 * Keeps the Rigidbody2D spinning at the fixed angular velocity speed, set again every frame, which
 * overrides whatever torque Start added.
 */
using UnityEngine;

public class RodRotation : MonoBehaviour
{
    [SerializeField] public float speed ;

    private void Start()
    {
        float force = 50000f;
        //右方向に回転させる場合
        gameObject.GetComponent<Rigidbody2D>().AddTorque(Input.GetAxis("Horizontal") * force);
    }

    void Update ()
    {
        // スピード変更
        this.gameObject.GetComponent<Rigidbody2D>().angularVelocity = speed;
    }
}
