/*
 * An empty behaviour whose only effect is to require a UISprite on its object.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class NGUICharaFaceChange : MonoBehaviour {

}
