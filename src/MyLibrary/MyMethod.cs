/*
 * Static helpers for spawning prefabs under a parent, setting transform values, NGUI sprite depth
 * and alpha tweens, button data, audio loading and rounding. Every spawn overload instantiates
 * first and then funnels into setParrentExec. That method reparents, sets local scale and
 * position, and finally applies the screen-ratio shift from MyNgui.Scalable for the given adjust
 * type. The shift comes from Scalable's static fScalableDiffPos, so it reflects whatever
 * getDiffPos last computed.
 */
namespace MyLibrary
{
	using UnityEngine;
	using System.Reflection;

	public class MyMethod : MonoBehaviour {
		//四捨五入
		public static double ToHalfAdjust(double dValue, int iDigits)
		{
			// Rounds half away from zero at iDigits decimals. For example, 1.25 with 1 digit
			// becomes floor(12.5 + 0.5) / 10 = 1.3, and -1.25 becomes ceiling(-12.5 - 0.5) / 10 =
			// -1.3. Zero takes the second branch and stays 0.
			double iCoefficient = System.Math.Pow(10, iDigits);
			
			return dValue > 0
				? System.Math.Floor((dValue * iCoefficient) + 0.5) / iCoefficient
				: System.Math.Ceiling((dValue * iCoefficient) - 0.5) / iCoefficient;
		}
		
		//スケールセット
		public static void setLocalScale(ref GameObject goObj, Vector3 v3Scale)
		{
			goObj.transform.localScale = v3Scale;
		}
		//位置セット
		public static void setLocalPosition(ref GameObject goObj, Vector3 v3Pos)
		{
			goObj.transform.localPosition = v3Pos;
		}
		//回転セット
		public static void setLocalRotate(ref GameObject goObj, Vector3 v3Rotate)
		{
			// Writes transform.rotation, the world-space rotation, from Euler angles in degrees.
			goObj.transform.rotation = Quaternion.Euler(v3Rotate);
		}
		//オブジェクトのインスタンス化
		public static void _ObjectInstanceStart(GameObject goInstObj, Transform ParentTransform, Vector3 v3Scale, Vector3 v3Pos)
		{
			GameObject Object = Instantiate(goInstObj) as GameObject;
			
			setParrent(ref Object, ref ParentTransform, v3Scale, v3Pos, "Under");
			
			// Clearing the local does not destroy anything; the instance stays in the scene under
			// its parent.
			Object = null;
		}
		
		public static void _ObjectInstanceStart(GameObject goInstObj, Transform ParentTransform)
		{
			GameObject Object = Instantiate(goInstObj) as GameObject;
			
			// Scale is reset to one and local position to zero before the Under shift adds
			// fScalableDiffPos to y.
			setParrent(ref Object, ref ParentTransform, Vector3.one, Vector3.zero, "Under");
			
			Object = null;
		}
		
		//オブジェクトのインスタンス化
		public static GameObject _ObjectInstanceStartRetrun(GameObject goInstObj, Transform ParentTransform, Vector3 v3Scale, Vector3 v3Pos)
		{
			GameObject Object = Instantiate(goInstObj) as GameObject;
			
			setParrent(ref Object, ref ParentTransform, v3Scale, v3Pos, "Under");
			
			return Object;
		}
		
		public static GameObject _ObjectInstanceStartRetrun(GameObject goInstObj, Transform ParentTransform)
		{
			GameObject Object = Instantiate(goInstObj) as GameObject;
			
			// Captures the prefab's own scale and position as they are right after Instantiate.
			// Reparenting then keeps those values as local values instead of the defaults of one
			// and zero, and the Under shift is added on top.
			Vector3 v3Scale = new Vector3(Object.transform.localScale.x, Object.transform.localScale.y, Object.transform.localScale.z);
			Vector3 v3Pos = new Vector3(Object.transform.localPosition.x, Object.transform.localPosition.y, Object.transform.localPosition.z);
			
			setParrent(ref Object, ref ParentTransform, v3Scale, v3Pos, "Under");
			
			return Object;
		}
		
		//オブジェクトのインスタンス化
		public static void _ObjectInstanceStart(string ResLoadName, Transform ParentTransform, Vector3 v3Scale, Vector3 v3Pos)
		{
			GameObject Object = Instantiate(Resources.Load(ResLoadName)) as GameObject;
			
			setParrent(ref Object, ref ParentTransform, v3Scale, v3Pos, "Under");
			
			Object = null;
		}
		
		public static void _ObjectInstanceStart(string ResLoadName, Transform ParentTransform)
		{
			GameObject Object = Instantiate(Resources.Load(ResLoadName)) as GameObject;
			
			setParrent(ref Object, ref ParentTransform, Vector3.one, Vector3.zero, "Under");
			
			Object = null;
		}
		
		//オブジェクトのインスタンス化
		public static GameObject _ObjectInstanceStartRetrun(string ResLoadName, Transform ParentTransform, Vector3 v3Scale, Vector3 v3Pos)
		{
			GameObject Object = Instantiate(Resources.Load(ResLoadName)) as GameObject;
			
			setParrent(ref Object, ref ParentTransform, v3Scale, v3Pos, "Under");
			
			return Object;
		}
		
		public static GameObject _ObjectInstanceStartRetrun(string ResLoadName, Transform ParentTransform)
		{
			// Resources.Load takes a path relative to a Resources folder, such as Prefabs/BlackIn.
			GameObject Object = Instantiate(Resources.Load(ResLoadName)) as GameObject;
			
			Vector3 v3Scale = new Vector3(Object.transform.localScale.x, Object.transform.localScale.y, Object.transform.localScale.z);
			Vector3 v3Pos = new Vector3(Object.transform.localPosition.x, Object.transform.localPosition.y, Object.transform.localPosition.z);
			
			setParrent(ref Object, ref ParentTransform, v3Scale, v3Pos, "Under");
			
			return Object;
		}
		
		//親子関係をセットする
		public static void setParrent(ref GameObject goChild, ref GameObject goParrent, Vector3 v3Scale, Vector3 v3Pos, string strAdjustType = "Under")
		{
			setParrentExec(ref goChild, ref goParrent, v3Scale, v3Pos, strAdjustType);
		}
		
		public static void setParrent(ref GameObject goChild, ref Transform ParentTransform, Vector3 v3Scale, Vector3 v3Pos, string strAdjustType = "Under")
		{
			setParrentExec(ref goChild, ref ParentTransform, v3Scale, v3Pos, strAdjustType);
		}
		
		public static void setParrent(ref GameObject goChild, ref GameObject goParrent, string strAdjustType = "")
		{
			// The child's current local position is read before reparenting, so it is reused
			// relative to the new parent. Scale is forced to one, and the default empty adjust
			// type applies no shift.
			setParrentExec(ref goChild, ref goParrent, Vector3.one, goChild.transform.localPosition, strAdjustType);
		}
		
		public static void setParrentExec(ref GameObject goChild, ref GameObject goParrent, Vector3 v3Scale, Vector3 v3Pos, string strAdjustType)
		{
			// Order matters here. Assigning the parent first makes the following scale and
			// position local to the new parent, and the Scalable shift runs last so it offsets the
			// position just set.
			goChild.transform.parent = goParrent.transform;
			setLocalScale(ref goChild, v3Scale);
			setLocalPosition(ref goChild, v3Pos);
			MyNgui.Scalable.execAdjustPos(goChild, strAdjustType);
		}
		
		public static void setParrentExec(ref GameObject goChild, ref Transform ParentTransform, Vector3 v3Scale, Vector3 v3Pos, string strAdjustType)
		{
			goChild.transform.parent = ParentTransform;
			setLocalScale(ref goChild, v3Scale);
			setLocalPosition(ref goChild, v3Pos);
			MyNgui.Scalable.execAdjustPos(goChild, strAdjustType);
		}
		
		//深度セット
		public static void _setDepth(ref GameObject goObject, int intDepth)
		{
			// Only a UISprite's depth is changed; objects without one are left as they are.
			if(null != goObject.GetComponent<UISprite>())
			{
				goObject.GetComponent<UISprite>().depth = intDepth;
			}
		}
		
		//GameButtonManagerにデータを登録
		public static void _setGbm(ref GameObject goTargetObj, string strFuncName, string strArgument = "", int intArgument = 0, bool zeroFlg = false, bool DoNotUseflags = false)
		{
			// A null function name leaves the button untouched. Otherwise the target must carry a
			// GameButtonManager, whose four fields are overwritten.
			if(strFuncName == null) return;
			
			GameButtonManager gbm = goTargetObj.GetComponent<GameButtonManager>();
			gbm.functionName = strFuncName;
			gbm.strArgument = strArgument;
			gbm.intArgument = intArgument;
			gbm.zeroFlg = zeroFlg;
			
			gbm = null;
		}
		
		//MonoBehaviourで定義された値の初期化 (その型で宣言された、書き込めるプロパティのみ)
		public static void _InstantiateObjectSDestroy<T>(ref T TargetClass)
		{
			// Visits only public instance properties declared on the runtime type itself, so
			// fields and inherited properties are not touched. Each writable property with a
			// non-null value is set to null, and a GameObject value is destroyed first.
			PropertyInfo[] Info = TargetClass.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			
			foreach(PropertyInfo _GetInfo in Info)
			{
				if(_GetInfo.CanWrite && _GetInfo.GetValue(TargetClass, null) != null) 
				{
					if(typeof(GameObject) == _GetInfo.PropertyType)
					{
						UnityEngine.Object.Destroy(_GetInfo.GetValue(TargetClass, null) as GameObject);
						_GetInfo.SetValue(TargetClass, null, null);
					}
					else
					{
						_GetInfo.SetValue(TargetClass, null, null);
					}
				}
			}
		}

		//音声ファイルの取得
		public static AudioClip _AudioClipLoadRetrun(string AudioName, bool VoiceFlg = false)
		{
			// Loads from Audio/ or, when VoiceFlg is set, from Voice/; the cast yields null when
			// no AudioClip is found under that name.
			if (VoiceFlg == false) {
				return Resources.Load("Audio/" + AudioName) as AudioClip;
			}
			else
			{
				return Resources.Load("Voice/" + AudioName) as AudioClip;
			}
		}

		//指定したAlpha値変更オブジェクトにパラメータをセットする
		public static void _setTweenAlpha(ref GameObject TalgetObj,string EndEvent = "",float fDtime = 1,float fFrom = 1,float fTo = 0)
		{
			TweenAlpha script = TalgetObj.GetComponent<TweenAlpha>();

			// Adds a TweenAlpha when one is missing, then sets it to run once from fFrom to fTo
			// over fDtime seconds. The defaults fade from 1 to 0 over one second.
			if(null == script)
			{
				TalgetObj.AddComponent<TweenAlpha>();
				script = TalgetObj.GetComponent<TweenAlpha>();
			}

			script.from = fFrom;
			script.to = fTo;
			script.style = UITweener.Style.Once;
			script.duration = fDtime;
		}

		//回転セット
		public static void _setLocalRotate(ref GameObject goObj,Vector3 v3Rotate)
		{
			// Same as setLocalRotate: sets the world rotation, not the local one.
			goObj.transform.rotation = Quaternion.Euler(v3Rotate);
		}
	}
}
