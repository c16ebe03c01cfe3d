/*
 * Rewards a finished video ad: finds the GameManager-tagged object, then, through its
 * FeverTimeManager and GameDataMng, shows a message after one second, removes the movie panel,
 * passes 1 to calucSuperFeverNum, and destroys both fever buttons before scheduling their setters.
 */
using UnityEngine;

public class CallBack : MonoBehaviour
{
    GameManager gameManagerObj;
    FeverTimeManager feverTimeManagerObj;
    GameDataMng gDM;
    
    // Use this for initialization
    void Start ()
    {
        
    }

    public void callBack()
    {
        // Looked up on every call, and throws if no object has the GameManager tag.
        gameManagerObj = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        feverTimeManagerObj = gameManagerObj.GetComponent<FeverTimeManager>();
        gDM = gameManagerObj.GetComponent<GameDataMng>();
        Debug.Log("CallBack Success!! I am CallBack.cs");
        feverTimeManagerObj.Invoke("showAddMsg", 1.0f);
        feverTimeManagerObj.delMoviePanel();
        gDM.calucSuperFeverNum(1);
        Destroy(feverTimeManagerObj.goSuperFeverBtn);
        // Destroy takes effect at the end of the frame, so the field is cleared here. Invoke calls
        // setSuperFeverBtn by name 0.25 seconds later.
        feverTimeManagerObj.goSuperFeverBtn = null;
        feverTimeManagerObj.Invoke("setSuperFeverBtn", 0.25f);
        Destroy(feverTimeManagerObj.goFeverBtn);
        feverTimeManagerObj.goFeverBtn = null;
        feverTimeManagerObj.Invoke("setFeverBtn", 0.25f);
    }
}
