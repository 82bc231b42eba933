/*
 * When an object named Ball_A or Ball_B enters this 2D trigger, shows the restart button.
 */
using UnityEngine;

//二次元の当たり判定に変更（たまに二次元でぶつかってた。
public class UnderEdge:MonoBehaviour{
    private void OnTriggerEnter2D(Collider2D coll) {
        if(coll.gameObject.name == "Ball_B" || coll.gameObject.name == "Ball_A"){
            SpriteSlicer2DDemoManager.Instance.PawnRestButton();
        }
    }
}
