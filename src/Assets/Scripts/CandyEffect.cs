/*
 * Animates a single candy through its Animator and iTween: falling, landing, shuffle rotation,
 * swap shake and a hint bob. StartHint caches the candy's block position, which HintAnim then
 * moves around and StopHint snaps back to. Objects named root drop their Animator and this
 * component, with scale and rotation reset, when the launch animation completes or when
 * GamePlayInput raises DeleteAnimatorsFromblocks.
 */
using UnityEngine;
using System.Collections;

public class CandyEffect : MonoBehaviour
{
    Animator currentAnimator;
    tk2dSprite current_sprite;
    Vector3 currentpos;
    BlockManager blk;

    void Awake()
    {
        if (gameObject.GetComponent<Animator>() != null)
            currentAnimator = gameObject.GetComponent<Animator>();
        if (gameObject.GetComponent<tk2dSprite>() != null)
            current_sprite = gameObject.GetComponent<tk2dSprite>();
    }

    void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so a disabled or destroyed candy is
        // not left on the static event.
        GamePlayInput.DeleteAnimatorsFromblocks += GamePlayInput_DeleteAnimatorsFromblocks;
    }

    public void GamePlayInput_DeleteAnimatorsFromblocks()
    {
        if (transform.name == "root")
        {
            Destroy(gameObject.GetComponent<Animator>());
            transform.localScale = Vector3.one;
            transform.localEulerAngles = Vector3.zero;
            // Destroying this component also runs OnDisable, which unsubscribes it.
            Destroy(transform.GetComponent<CandyEffect>());
        }
    }

    void OnDisable()
    {
        GamePlayInput.DeleteAnimatorsFromblocks -= GamePlayInput_DeleteAnimatorsFromblocks;
    }

    public void StartFallingAnimation(float AnimationTime = 0.3f, float delay = 0)
    {
        // Candies without a tk2dSprite skip the animation; the landing reset fires after
        // AnimationTime + 0.1 + delay, which is 0.4 seconds with the defaults and a factor of 1.
        if (current_sprite != null)
        {
            currentAnimator.SetBool("fallingDown", true);
            Invoke("candylandAniamtion", (AnimationTime + .1f + delay) * GamePlay.TimeDecreaseFactor);
        }
    }

    public void OnLaunchAnimCompletes()
    {
        if (transform.name == "root")
        {
            Destroy(gameObject.GetComponent<Animator>());
            transform.localScale = Vector3.one;
            transform.localEulerAngles = Vector3.zero;
            Destroy(transform.GetComponent<CandyEffect>());
        }

    }

    public IEnumerator FallingAnimation(Vector3 pos, float delay, float AnimaitonTime)
    {
        currentAnimator.SetBool("fallingDown", true);
        // A running tween named temp is stopped first, and the coroutine waits 0.05 scaled seconds
        // before starting the new move.
        if (GetComponent<iTween>() != null)
        {
            iTween.StopByName(gameObject, "temp");
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.05f);
            delay = 0;
        }
        AnimaitonTime = 10;
        delay = 0;
        // On arrival iTween calls candyLand by name on this object, which clears fallingDown.
        iTween.MoveTo(gameObject, iTween.Hash("name", "temp", "position", pos, "easeType", iTween.EaseType.linear, "delay", GamePlay.TimeDecreaseFactor * delay, "speed", GamePlay.SpeedIncreaseFactor * AnimaitonTime, "isLocal", true, "oncompletetarget", gameObject, "oncomplete", "candyLand"));
    }

    void candyLand()
    {
        currentAnimator.SetBool("fallingDown", false);
    }

    public void startRotateAnim()
    {
        currentAnimator.SetTrigger("shuffleRotate");
    }

    public void SwapAnimation(bool Start)
    {
        currentAnimator.SetBool("swapShake", Start);
    }

    void candylandAniamtion()
    {
        currentAnimator.SetBool("fallingDown", false);
    }

    public void StartHint()
    {
        blk = GamePlay.instance.GetBlockFromCandy(gameObject);
        currentpos = blk._Block.localPosition;
        currentAnimator.SetTrigger("hintScale");
    }

    public void StopHint()
    {
        currentAnimator.SetTrigger("stopHint");
        // Tweens are stopped only when no swap, hammer, stripe or bomb mode is active in
        // GameProcess.
        if (((!GameProcess.instance.swapOnce) && (!GameProcess.instance.hammerPower) && (!GameProcess.instance.HorizontalStripeOn) && (!GameProcess.instance.BombPowerOn)))
        {
            iTween.Stop(gameObject);
        }
        blk = GamePlay.instance.GetBlockFromCandy(gameObject);
        transform.localPosition = blk._Block.localPosition;
        transform.localScale = Vector3.one;
    }

    public void HintAnim(float positionToUp)
    {
        // Any nonzero argument becomes a 0.12 rise with easeOutSine, and zero returns to the
        // cached y with easeInSine; StartHint must have set currentpos first.
        positionToUp = (positionToUp == 0) ? 0 : 0.12f;
        iTween.EaseType easign = (positionToUp == 0) ? iTween.EaseType.easeInSine : iTween.EaseType.easeOutSine;
        iTween.MoveTo(gameObject, iTween.Hash("isLocal", true, "y", currentpos.y + positionToUp, "time", GamePlay.TimeDecreaseFactor * 0.3f, "easeType", easign));
    }
}
