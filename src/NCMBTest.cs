/*
 * Saves a test object holding the float array field "A" to the "TestClass" class, then fetches it,
 * logging success or failure from each async callback.
 */
using NCMB;
using UnityEngine;

public class NCMBTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        NCMBObject obj = new NCMBObject("TestClass");
        obj.Add("A", new float[] { 10.0f, 20.0f, 30.0f });
        obj.SaveAsync((NCMBException e)=>{
            if(e != null){
                print("セーブでエラー");
            }else{
                print("セーブできた！");
            }
        });

        obj.FetchAsync((NCMBException e) =>{
            if(e != null){
                print("FetchAsync Error");
            }else{
                print("FetchAsync できた");
            }
        });
    }
}
