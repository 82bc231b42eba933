/*
 * On Start, walks the level buttons nested under this object's children 1–18. It counts visible
 * levels and colors each one by its saved status: cleared levels get the cleared color and are
 * counted, and unplayed locked levels are faded unless "unlocked" is 1. It then adds both totals
 * to HomeSceneManager and refreshes its text. RateMe requests a store review and hides its prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleSetting : MonoBehaviour
{
    [SerializeField]
    private SceneSelectManager SM;//非表示にしてるオブジェクトも参照できるようにインスペクター上からアタッチ
    
    [SerializeField]
    private GameObject rateMe;
    
    // Start is called before the first frame update
    private Color clearedColor;//クリア済みの色
    void Start()
    {
        ColorUtility.TryParseHtmlString("#FDCD43", out clearedColor);
        stageSet();
    }

    void stageSet(){
        int clearedStageCount=0;
        int allStageCount=0;
        // Covers children 1 through 18, skipping child 0, so this object needs at least 19
        // children.
        for(int i=1;i<19;i++){
            Transform stages=this.transform.GetChild(i);
            
            Transform pages=stages.GetChild(0);
            // Only the first two pages under each stage group are read.
            for(int j=0;j<2;j++){
                Transform page=pages.transform.GetChild(j);
                for(int k=0;k<page.transform.childCount;k++){
                    Transform level=page.transform.GetChild(k);
                    
                    if(!level.GetComponent<Image>().enabled){//コンテンツがアクティブでない場合はスルー
                        continue;
                    }

                    allStageCount+=1;
                    
                    // Status 0 means unplayed, 1 played and 2 cleared; an unsaved status reads as
                    // 0.
                    int status=PlayerPrefs.GetInt("status"+level.name);
                    int unlocked = PlayerPrefs.GetInt("unlocked");
                    bool isUnlocked = false;
                    if(unlocked==1){
                        isUnlocked = true;
                    }
                    switch(status){
                        case 0://未プレイならば
                            
                            if(!isUnlocked){
                                // Level numbers run from 1 within each group: page 1, child 2
                                // gives 3·1+2+1 = 6.
                                if(!LevelLockChecker.IsAvailable(i,3*j+k+1)){
                                    level.GetComponent<Image>().color = new Color (1, 1, 1, 0.5f);
                                }
                            } 
                            break;
                        case 1://プレイ済みならば
                            break;
                        case 2://クリア済みならば
                            level.GetComponent<Image>().color = clearedColor;
                            clearedStageCount+=1;
                            break;

                    }

                }
            }
        }

        // Adds to the existing totals, so other sources can contribute to the same counts.
        HomeSceneManager.Instance.AllStageCount+=allStageCount;
        HomeSceneManager.Instance.ClearedStageCount+=clearedStageCount;
        HomeSceneManager.Instance.UpdateCompText();
    }

    public void RateMe(){
        ReviewManager.Instance.RequestReview();
        rateMe.SetActive(false);
    }

}
