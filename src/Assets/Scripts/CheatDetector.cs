/*
 * Receives three kinds of cheat detection callbacks and records each one as a text label through
 * DataBaseManager.InsertAntiCheatData.
 */
using LannoLin.Controllers;
using UnityEngine;

public class CheatDetector : MonoBehaviour
{
    public void OnInjectionDetected()
    {
        DataBaseManager.Instance.InsertAntiCheatData("Injection Detected");
    }

    public void OnObscuredCheatingDetected()
    {
        DataBaseManager.Instance.InsertAntiCheatData("Obscured Cheating Detected");
    }

    public void OnSpeedHackDetected()
    {
        DataBaseManager.Instance.InsertAntiCheatData("Speed Hack Detected");
    }

    public void OnWallHackDetected()
    {

    }

}
