/*
 * Holds a part's editor values and packs them with its transform into a ten-number record.
 * RodRotation, or failing that OffKineScript, supplies the speed.
 */
using UnityEngine;

/// <summary>
/// On every editor part: what a stage record stores about it.
/// </summary>
public class ObjInfo : MonoBehaviour
{
    //-1,-2 ball, 0-9 axis, 10-19 rod, 20-29 uncuttable rod, 30-39 cube, 40- special
    public int ShapeIndex;
    public int Weight = 1;
    public int LayerIndex = 1;

    //編集中にタップで選ぶためだけのコライダー
    [SerializeField]
    private Collider2D forEditCollider;

    //StageEdditorManager.SetObjsが読む順番
    public double[] GetObjInfoByDoubleArray()
    {
        // The speed stays 0 when neither component is present; RodRotation wins if both are.
        float speed = 0;
        RodRotation rodRot = GetComponent<RodRotation>();
        OffKineScript offKin = GetComponent<OffKineScript>();
        if (rodRot)
        {
            speed = rodRot.speed;
        }
        else if (offKin)
        {
            speed = offKin.Speed;
        }

        // Index order: 0 shape, 1 and 2 position, 3 z rotation in degrees (0 to 360), 4 sorting
        // order, 5 speed, 6 weight, 7 layer, 8 and 9 scale.
        return new double[] {
            ShapeIndex,
            transform.position.x,
            transform.position.y,
            transform.eulerAngles.z,
            GetComponent<SpriteRenderer>().sortingOrder,
            speed,
            Weight,
            LayerIndex,
            transform.localScale.x,
            transform.localScale.y
        };
    }

    public void DeleteForEditCollider()
    {
        if (forEditCollider)
        {
            Destroy(forEditCollider);
        }
    }
}
