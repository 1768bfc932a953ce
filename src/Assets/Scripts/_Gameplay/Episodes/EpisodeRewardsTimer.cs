/*
 * Declares an empty component with no fields and no per-frame behavior.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeRewardsTimer : MonoBehaviour
{
    
}
