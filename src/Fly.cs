using UnityEngine;

/// <summary>
/// A part that flies: a fixed lift pulls it up, so a heavier one rises more slowly.
/// </summary>
public class Fly : MonoBehaviour
{
    //重さが質量になった直後に呼ばれる
    public void SetMass()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        rb.gravityScale = -1f / rb.mass;
    }
}
