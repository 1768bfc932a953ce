/*
 * Adds ambient board behaviour to GamePlay: a self-restarting coroutine that periodically triggers
 * an idle animation on candies tagged "13", background music selection with a volume fade-in, a
 * cat object that travels along the current board's goal path, and a gate that either starts boost
 * power placement or re-enables input. The cat path reads NewGoalPathBlockList at CurrentBoard -
 * 1, so boards are numbered from one. Every branch of the boost gate that does not start the
 * coroutine re-enables input.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using LannoLin.Controllers;

public partial class GamePlay : MonoBehaviour
{
	IEnumerator HoneyIdolAnimation()
	{
		// The wait comes before each trigger, so with TimeDecreaseFactor 1 the animation fires
		// every 7 seconds.
		yield return new WaitForSeconds (TimeDecreaseFactor * 7f);
		foreach (BlockManager block in totalUsebleBlockList)
		{
			if(block._Candy!= null && block._Candy.tag == "13")
			{
				// The child name uses the seventh character of the candy's name; a candy named
				// "Candy_3x" would look up "Candy_3_Blast".
				block._Candy.transform.Find ("Candy_" + block._Candy.name.Substring (6, 1) + "_Blast").GetComponent<Animator>().SetTrigger("HoneyIdol");
			}							
		}

		// Starting a fresh copy by string name makes an endless loop that StopCoroutine with the
		// same name can end.
		StartCoroutine ("HoneyIdolAnimation");
	}

	void onGameplayBgSound()
	{
		if (instance != null && AudioManager.isMusicEnabled) {
			// Pending power loop music is cancelled so it cannot replace the background clip
			// later.
			CancelInvoke ("PlayPowerLoopMusic");

			if (GamePlayUI.instance.BossCharacter != null)
			{
				GamePlayUI.instance.gameplayBG.clip=GamePlaySounds.instance.BossBgSound;
				GamePlayUI.instance.gameplayBG.PlayDelayed (1);
			}
			else
			{
				GamePlayUI.instance.gameplayBG.clip=GamePlaySounds.instance.GameplayBgSound;
			}
			GamePlayUI.instance.gameplayBG.volume = 0.3f;
			// Volume starts at 0.3 and rises linearly to 1 over TimeDecreaseFactor * 2.5 seconds.
			iTween.AudioTo (GamePlayUI.instance.gameObject, iTween.Hash ("audiosource", GamePlayUI.instance.gameplayBG, "volume", 1f, "time", (TimeDecreaseFactor*2.5f), "easetype", iTween.EaseType.linear));
			GamePlayUI.instance.gameplayBG.loop = true;
			GamePlayUI.instance.gameplayBG.Play ();
		}
	}

	void catPathAnimation()
	{
		// The path must have more than two blocks, and input must currently be allowed.
		if (GamePlayUI.instance.CatCharacter && NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Count > 2 && InputController.canInput) {
			cat_path.SetActive (true);
			cat_path.transform.localPosition = NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [0]._Block.position;
			Vector3[] pos = new Vector3[NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Count];
			for (int i = 0; i < NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Count; i++) {
				pos [i] = new Vector3 (NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [i]._Block.position.x, NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [i]._Block.position.y, -0.18f);
			}

			// Each waypoint gets 0.2 seconds, so a five-block path takes 1 second.
			float TotalPathCompletionTime = 0.2f * pos.Length;
			cat_path.GetComponent <Transform>().DOPath (pos, TotalPathCompletionTime, PathType.CatmullRom, PathMode.Sidescroller2D, 10, null).SetEase (Ease.Linear).OnComplete (
				() => {
					// When the path finishes, the cat object is hidden while a cat character
					// exists, and destroyed otherwise.
					if(GamePlayUI.instance.CatCharacter){
						if (cat_path != null){
							cat_path.SetActive(false);
						}
					}
					else{
						if (cat_path != null){
							Destroy (cat_path);
						}
					}
				}).OnWaypointChange ((int count) => {
					// The last waypoint has no next block. A horizontal neighbour sets 0 degrees
					// and a vertical one sets 90; any other step keeps the previous rotation.
					if(count < pos.Length - 1){
						if(NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [count]._LeftAdjacentBlock == NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1][count+1]
							|| NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [count]._RightAdjacentBlock == NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1][count+1]){
							cat_path.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
						}
						else if(NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [count]._DownAdjacentBlock == NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1][count+1]
							|| NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [count]._UpAdjacentBlock == NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1][count+1]){
							cat_path.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 90));
						}
					}
				}).OnStart(
					()=>{		
						if (cat_path != null) {
							cat_path.SetActive (true);
						}
					});
		}
	}

	public void CallPlaceSelectedBoostPowers () 
	{
		if (this.gameObject != null)
		{
			if (this.gameObject.activeSelf) 
			{
				if (CallPlacePowerFlag)
				{
					// The flag is cleared first, so a second call cannot start placement again.
					CallPlacePowerFlag = false;
					bool Flag=false;
					// Placement starts if at least one power is marked used or free.
					foreach(PowerDetails details in GameProcess.instance.powerDetails){
						if(details.isUsed || details.isGetFreePower)
							Flag=true;
					}
					if (Flag)
						StartCoroutine ("PlaceSelectedBoostPowers");
					else
						InputController.Instance.EnableInput();
				}
				else
					InputController.Instance.EnableInput();
			}
			else
				InputController.Instance.EnableInput();
		}
		else
			InputController.Instance.EnableInput();
	}
}
