using UnityEngine;

/// <summary>
/// A GameButtonManager that acts only while BtnActController.MsButtonFlg is on.
/// </summary>
public class AppButtonManager : GameButtonManager
{
	protected override void OnClick()
	{
		if (!BtnActController.MsButtonFlg)
			return;

		base.OnClick();
	}
}
