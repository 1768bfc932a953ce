/*
 * Drives the locked gate on the episode screen and the ship sequence that follows it. Start caches
 * the Spine skeleton on Gate and publishes this component through the static instance. OnEnable
 * repeats the same setup on later enables, since gate_anim stays null until Start has run. Both
 * compare the episode being shown with the episode of the last unlocked level: an earlier episode
 * shows the gate open, any other shows the tap-vibration pose. Taps replay the vibration,
 * UnlockGate forces the open state, and EnableShipAnimation shows the ship and schedules its own
 * teardown through Invoke.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Spine.Unity;
using System.Collections.Generic;
using LannoLin.Controllers;

public class gate_Animations : MonoBehaviour {

    public static gate_Animations instance;
    public Transform Gate;
    [HideInInspector]
    public GameObject Gate_Blast;
    public Animator Gate_Lock;
    SkeletonAnimation gate_anim;
    public Transform ship;
    public Transform ship_particles;

    [Header("ObjectToDeActivate")]
    public List<Transform> ObjectsToDeactivate;


    void OnEnable()
    {
        if (gate_anim != null)
        {
            // An episode strictly below the latest unlocked one shows the gate open, hides the
            // listed objects and makes the parent button non-clickable. An equal or later episode
            // keeps the closed gate.
            int latesetEpisode = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
            int currentEpisode = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
            if (currentEpisode < latesetEpisode)
            {
                //unlock gate animation
                gate_anim.state.ClearTracks();
                gate_anim.state.SetAnimation(0, "Gate_Open", false);
                Gate_Lock.transform.parent.gameObject.SetActive(false);
                foreach (Transform item in ObjectsToDeactivate)
                {
                    item.gameObject.SetActive(false);
                }
                // Only the Image is null-checked; the Button on the same parent is used unchecked,
                // so a parent with an Image must also carry a Button.
                if(Gate.parent.GetComponent<Image> () != null)
                {
                    Gate.parent.GetComponent<Image>().raycastTarget = false;
                    Gate.parent.GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                gate_anim.state.ClearTracks();
                gate_anim.state.SetAnimation(0, "Gate_Vibration_On_Tap", false);
                Gate_Lock.transform.parent.gameObject.SetActive(false);
                foreach (Transform item in ObjectsToDeactivate)
                {
                    // In the closed-gate case, every listed object is reactivated so it shows
                    // alongside the vibrating gate.
                    item.gameObject.SetActive(true);
                }
            }
        }
    }


    // Use this for initialization
    void Start () {
        instance = this;
        if (Gate != null && Gate.GetComponent<SkeletonAnimation>() != null)
        {
            gate_anim = Gate.GetComponent<SkeletonAnimation>();
            int latesetEpisode = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
            int currentEpisode = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
            if (currentEpisode < latesetEpisode)
            {
                //unlock gate animation
                gate_anim.state.ClearTracks();
                gate_anim.state.SetAnimation(0, "Gate_Open", false);
                Gate_Lock.transform.parent.gameObject.SetActive(false);
                foreach (Transform item in ObjectsToDeactivate)
                {
                    item.gameObject.SetActive(false);
                }
                if (Gate.parent.GetComponent<Image>() != null)
                {
                    Gate.parent.GetComponent<Image>().raycastTarget = false;
                    Gate.parent.GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                gate_anim.state.ClearTracks();
                gate_anim.state.SetAnimation(0, "Gate_Vibration_On_Tap", false);
                Gate_Lock.transform.parent.gameObject.SetActive(false);
                foreach (Transform item in ObjectsToDeactivate)
                {
                    item.gameObject.SetActive(true);
                }
            }
        }

    }

    /// <summary>
    /// Opens the gate whatever the episode progress, hiding the lock, the blast object and every
    /// listed object. The lock's parent is hidden even when there is no skeleton.
    /// </summary>
    public void UnlockGate ()
    {
        if (gate_anim != null)
        {
            //unlock gate animation
            gate_anim.state.ClearTracks();
            gate_anim.state.SetAnimation(0, "Gate_Open", false);
        }
        Gate_Lock.transform.parent.gameObject.SetActive(false);
        if (Gate_Blast != null)
        {
            Gate_Blast.gameObject.SetActive(false);
        }
        foreach (Transform item in ObjectsToDeactivate)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing the static reference on disable means callers find null while this gate is
    /// inactive.
    /// </summary>
    private void OnDisable()
    {
        instance = null;
    }

    public void OnGateTap()
    {
        if (InputController.canInput)
        {
            int latesetEpisode = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
            int currentEpisode = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
            // Tap feedback needs the current episode not to be behind the latest one and the
            // state's string form not to equal Gate_Open. Input is then blocked for 0.5 s, so
            // repeated taps cannot restart the vibration within that window.
            if (gate_anim != null && currentEpisode >= latesetEpisode && !gate_anim.state.ToString().Equals("Gate_Open"))
            {
                Gate_Lock.SetTrigger("GateTouch");
                gate_anim.state.ClearTracks();
                gate_anim.state.SetAnimation(0, "Gate_Vibration_On_Tap", false);
                EpisodeScreenManager.instance.PlayGateSounds(EpisodeScreenManager.instance.gateTap);
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            }


        }
    }

    /// <summary>
    /// The sequence hides the lock and shows the blast, waits 1.5 s, plays the open sound, waits
    /// 0.5 s more, then starts Gate_Open, so the animation begins 2 s after the coroutine starts.
    /// </summary>
    IEnumerator OpenGate ()
    {
        Gate_Lock.transform.parent.gameObject.SetActive(false);
        if (Gate_Blast != null)
        {
            Gate_Blast.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(1.5f);
        EpisodeScreenManager.instance.PlayGateSounds(EpisodeScreenManager.instance.gateOpen);
        yield return new WaitForSeconds(0.5f);
        gate_anim.state.ClearTracks();
        gate_anim.state.SetAnimation(0, "Gate_Open", false);
    }

    /// <summary>
    /// Shows the ship, enables its Animator and activates the boss. The entry particles are hidden
    /// after 2.5 s and the whole ship after 5.5 s. Invoke calls these methods by name, so renaming
    /// them breaks the calls without a compile error.
    /// </summary>
    public void EnableShipAnimation ()
    {
        ship.parent.gameObject.SetActive(true);
        ship.GetComponent<Animator>().enabled = true;
        EnableBossForShip();
        Invoke("DisableShip", 5.5f);
        Invoke("DisableEntryGateParticles", 2.5f);

    }

    public void EnableBossForShip ()
    {
        // The stored value picks the child named boss1, boss2 or boss3; a missing key or any other
        // value falls back to boss1. Only the first child of the found object is activated, and a
        // missing name does nothing.
        switch (PlayerPrefs.GetInt("lastbossLevel", 1))
        {
            case 1:
                if(ship.Find("boss1") != null)
                {
                    ship.Find("boss1").GetChild(0).gameObject.SetActive(true);
                }
                break;
            case 2:
                if (ship.Find("boss2") != null)
                {
                    ship.Find("boss2").GetChild(0).gameObject.SetActive(true);
                }
                break;
            case 3:
                if (ship.Find("boss3") != null)
                {
                    ship.Find("boss3").GetChild(0).gameObject.SetActive(true);
                }
                break;
            default:
                if (ship.Find("boss1") != null)
                {
                    ship.Find("boss1").GetChild(0).gameObject.SetActive(true);
                }
                break;
        }
    }

    public void DisableShip ()
    {
        ship.parent.gameObject.SetActive(false);
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
    }

    public void DisableEntryGateParticles ()
    {
        ship_particles.gameObject.SetActive(false);
    }
}
