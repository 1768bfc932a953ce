/*
 * Controls a treasure chest's effects, sounds, reward timer badges and canvas sorting, with public
 * methods that each drive one step of the chest sequence. DoPlaySounds acts as a master switch:
 * when it is false, the glow, sigil, blast and timer methods do nothing. SelectedTreasureType
 * chooses between the gold variant and the others for each effect. The reward popup path reads the
 * current episode from EpisodeScreenManager and the reward list from the EpisodeTreasureDetails on
 * TreasureContainer.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

public class treasureBoxAnim : MonoBehaviour
{
    public treasureType SelectedTreasureType;
    public GameObject sigil, rays, blastParticle,black_bg,GlowParticle;
    public Canvas Chest_base,Chest_top;
    public Transform  RaysForContainer,NormalBlastParticle,RewardPopup,TreasureContainer;
    public AudioClip box_generate,intro_sounds;
    public bool DoPlaySounds = true;

    /// <summary>
    /// Wood chests alone hide the glow; every other type shows it.
    /// </summary>
    private void OnEnable()
    {
        if(DoPlaySounds)
        {
            if (SelectedTreasureType == treasureType.wood)
            {
                GlowParticle.gameObject.SetActive(false);
            }
            else
            {
                GlowParticle.gameObject.SetActive(true);
            }
        }


    }
    public void PlaySoundsForAnimation(AudioClip clipToPlay)
    {
        if (DoPlaySounds && LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            // When the treasure animation is not being shown, the clip named TreasureBox Came Out
            // is skipped and other clips still play. When it is shown, every clip plays.
            if (EpisodeScreenManager.instance.EpisodeData._ShowTreasureAnim || (!EpisodeScreenManager.instance.EpisodeData._ShowTreasureAnim && clipToPlay.name != "TreasureBox Came Out"))
            {
                transform.audioSource().PlayOneShot(clipToPlay);
            }
        }
    }

    /// <summary>
    /// The intro sound ignores DoPlaySounds and checks only the global sound setting.
    /// </summary>
    public void PlayIntroSound()
    {
        if(LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            transform.audioSource().PlayOneShot(intro_sounds);
        }
    }

    public void ActivateSigil()
    {
        if(DoPlaySounds)
        {
            if (SelectedTreasureType == treasureType.gold)
            {
                sigil.gameObject.SetActive(true);
                rays.gameObject.SetActive(true);
            }
            else
            {
                DeActivateSigil();
            }
            // The blast is hidden here for every type, so activating the sigil also ends a blast
            // that is still showing.
            DeActivateBlastParticle();
        }
    }

    public void DeActivateSigil()
    {
        if(DoPlaySounds)
        {
            sigil.gameObject.SetActive(false);
            rays.gameObject.SetActive(false);
        }
    }

    public void ActivateBlastParticle()
    {
        if(DoPlaySounds)
        {
            if (blastParticle != null)
            {
                blastParticle.gameObject.SetActive(true);
            }
            // Invoke by name hides the blast after 1 s; renaming DeActivateBlastParticle breaks
            // this call without a compile error.
            Invoke("DeActivateBlastParticle", 1.0f);
        }
    }

    void DeActivateBlastParticle()
    {
        if (DoPlaySounds && blastParticle != null)
        {
            blastParticle.gameObject.SetActive(false);
        }
    }

    public void SpawnTimer()
    {
        if (DoPlaySounds)
        {
            int latesetEpisode = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
            // The badge appears only on the latest unlocked episode, and only while the
            // PlayerPrefs key for that episode is unset and reads the default -1. For episode 4
            // the key is EpisdoeCompleteReward_4.
            if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == latesetEpisode && PlayerPrefs.GetInt("EpisdoeCompleteReward_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + string.Empty, -1) == -1)
            {
                if (SelectedTreasureType == treasureType.gold)
                {
                    // EpisodeTreasureDetails must sit on the grandparent. The badge starts at zero
                    // scale and grows to full size: a bouncy 0.3 s ease for gold, a plain 0.5 s
                    // tween for other types.
                    GameObject ObjectToSpawn = base.transform.parent.parent.GetComponent<EpisodeTreasureDetails>().Gold_TimerBadge.gameObject;
                    ObjectToSpawn.SetActive(true);
                    ObjectToSpawn.transform.localScale = Vector3.zero;
                    ObjectToSpawn.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.3f).SetEase(Ease.InOutBounce);
                }
                else
                {
                    GameObject ObjectToSpawn = base.transform.parent.parent.GetComponent<EpisodeTreasureDetails>().Silver_TimerBadge.gameObject;
                    ObjectToSpawn.SetActive(true);
                    ObjectToSpawn.transform.localScale = Vector3.zero;
                    ObjectToSpawn.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.5f);
                }
            }
        }
    }

    public void DespawnTimer()
    {
        if(DoPlaySounds)
        {
            if (SelectedTreasureType == treasureType.gold)
            {
                base.transform.parent.parent.GetComponent<EpisodeTreasureDetails>().Gold_TimerBadge.gameObject.SetActive(false);
            }
            else
            {
                base.transform.parent.parent.GetComponent<EpisodeTreasureDetails>().Silver_TimerBadge.gameObject.SetActive(false);
            }
        }

    }

    void ActivateRewardScreen()
    {
        black_bg.gameObject.SetActive(true);
        // Restarts the DOTween animation on black_bg whose id is the string 0.
        black_bg.GetComponent<DOTweenAnimation>().DORestartById("0");
    }

    public void activeBlastParticle()
    {
        if(NormalBlastParticle != null)
        {
            NormalBlastParticle.gameObject.SetActive(true);
        }
    }

    public void SpawnUnlockPopup ()
    {
        int levelToCheck = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
        if (TreasureContainer.GetComponent<EpisodeTreasureDetails>().unlockEpisode)
        {
            // For unlock chests, the episode is stepped back by one. Episode 1 or lower maps to 1,
            // and the current episode is kept when LastUnlokedLevel equals TotalLevels. For
            // example, episode 5 gives 4, or 5 when those two counts match.
            levelToCheck = (levelToCheck < 2) ? 1 : (UserProfile.LastUnlokedLevel == UserProfile.TotalLevels ) ? levelToCheck : levelToCheck - 1 ;
        }
        // Find returns null when there is no reward of this type for that episode, and that null
        // is passed on to SpawnRewardsPopup.
        RewardTimerDetails rewardToSpawn = TreasureContainer.GetComponent<EpisodeTreasureDetails>().GetRewardsForEpisode (levelToCheck).Find ((RewardTimerDetails o)=>o.rewardType == SelectedTreasureType);
        EpisodeScreenManager.instance.SpawnRewardsPopup (rewardToSpawn,TreasureContainer.GetComponent<EpisodeTreasureDetails>().unlockEpisode);
        RaysForContainer.gameObject.SetActive (false);
        DeActivateSigil ();
    }

    public void OpenPopup()
    {
        // The coroutine is started by name on EpisodeScreenManager, so it runs there and keeps
        // going even if this chest is disabled.
        EpisodeScreenManager.instance.StartCoroutine("OpenRewardsPopup");
    }
    public void ChangeOrderForBase ()
    {
        // Here the base canvas and its first child go to order 3 and the top canvas to 4, drawing
        // the top over the base. ChangeOrderForTop sets the child and the top back to 0 while the
        // base stays at 3. Both methods need a Canvas on the base's first child.
        RewardPopup = base.transform.parent.parent.Find("PopupContainer").GetChild(0);
        Chest_base.sortingLayerName = "Default";
        Chest_base.sortingOrder = 3;
        Chest_base.transform.GetChild(0).GetComponent<Canvas>().sortingLayerName = "Default";
        Chest_base.transform.GetChild(0).GetComponent<Canvas>().sortingOrder = 3;

        Chest_top.sortingLayerName = "Default";
        Chest_top.sortingOrder = 4;
    }

    public void ChangeOrderForTop()
    {
        Chest_base.sortingLayerName = "Default";
        Chest_base.sortingOrder = 3;
        Chest_base.transform.GetChild(0).GetComponent<Canvas>().sortingLayerName = "Default";
        Chest_base.transform.GetChild(0).GetComponent<Canvas>().sortingOrder = 0;

        Chest_top.sortingLayerName = "Default";
        Chest_top.sortingOrder = 0;
    }

    public void ChangeLayerForPopup()
    {
        Invoke("ChangeLayer", 0.3f);
    }

    public void ChangeLayer()
    {
    }
}
