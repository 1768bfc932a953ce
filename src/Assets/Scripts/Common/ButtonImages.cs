/*
 * Holds a list of sprites assigned in the Inspector.
 */
using UnityEngine;

public class ButtonImages : MonoBehaviour {

	public System.Collections.Generic.List<Sprite> buttonImages;
}
