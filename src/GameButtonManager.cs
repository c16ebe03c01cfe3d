/*
 * Forwards a click to the method named in functionName by SendMessage, sent to the object tagged
 * GameManager or, with selfFlg off, to this button's root, choosing the argument from the fields
 * that are set.
 */
using UnityEngine;

public class GameButtonManager : MonoBehaviour
{
	public string functionName;
	public int intArgument;
	public string strArgument;
	public bool zeroFlg;
	public bool selfFlg = true;
	
	
	/// <summary>
    /// クリック時
    /// </summary>
	protected virtual void OnClick()
	{
		if(functionName == string.Empty)
			return;
		
		GameObject _SetObj;
		if(selfFlg)
			_SetObj = GameObject.FindGameObjectWithTag("GameManager");
		else
			_SetObj = gameObject.transform.root.gameObject;
		
		// 数字と文字列の両方が指定されていたら、数字を文字に変換して、配列に入れて、メソッドに渡す
		if(intArgument != 0 && strArgument != string.Empty)
		{
			string[] argumentArr = {intArgument.ToString(), strArgument};
			_SetObj.SendMessage(functionName, argumentArr);
		}
		else if(intArgument != 0 || (intArgument == 0 && zeroFlg))
        {
            // zeroFlg lets 0 be sent as an int argument; without it, 0 means no int is given.
            _SetObj.SendMessage(functionName, intArgument);
        }
		else if(strArgument != string.Empty)
            _SetObj.SendMessage(functionName, strArgument);
		else
			_SetObj.SendMessage(functionName);
	}
}
