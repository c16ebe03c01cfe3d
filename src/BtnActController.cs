using UnityEngine;

/// <summary>
/// Holds the switch that lets the buttons act; GameManager turns it off while the title, an effect
/// or the ending's sequence runs (FeverTimeManager only turns it on). AppButtonManager reads it.
/// </summary>
public class BtnActController : MonoBehaviour
{
	public static bool MsButtonFlg = true;
}
