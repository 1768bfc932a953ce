/*
 * Declares an empty component with no fields or behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class particleSorting : MonoBehaviour
{
}
