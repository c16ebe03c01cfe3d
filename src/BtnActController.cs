using UnityEngine;

/// <summary>
/// Holds the switch that lets the buttons act; GameManager and FeverTimeManager turn it off while
/// the title, an effect or the ending's sequence runs. AppButtonManager reads it.
/// </summary>
public class BtnActController : MonoBehaviour
{
	public static bool MsButtonFlg = true;
}
