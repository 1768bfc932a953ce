/*
 * Holds inspector-set color names beside a separate list of boolean flags.
 */
using UnityEngine;
using System.Collections.Generic;
public class MoldData : MonoBehaviour {

    public List<string> colors;
    public List<bool> colorsStatus;

}
