/*
 * Places the boost powers chosen before a level onto the board, running as a coroutine on the
 * GamePlay partial class. It first gathers ordinary candy blocks, shuffles them and moves an
 * adjacent pair to the front. It then walks GameProcess.instance.powerDetails, and for each used
 * or free power it takes the next target block from a shared running index, charges stored stock
 * for paid uses, updates per-level or per-day cage statistics, plays sound and particles, adds
 * score, and starts AddPowerEffectToCandy or a named coroutine. Input stays disabled for the whole
 * pass, and every wait is scaled by TimeDecreaseFactor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;
using Random = UnityEngine.Random;
using LannoLin;

public partial class GamePlay : MonoBehaviour {

	/// <summary>
	/// Runs across many frames: each yield returns control to Unity so that particles, sounds and
	/// the effect coroutines it starts can progress between placements.
	/// </summary>
	IEnumerator PlaceSelectedBoostPowers(){
		#region FIRST TIME
		// BoostPowersCallFirstTime is set here and cleared only at the very end, so it is true for
		// the whole placement pass; CallPlacePowerFlag is cleared at once.
		BoostPowersCallFirstTime = true;
		CallPlacePowerFlag = false;
		InputController.Instance.DisableInput ();
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
		// Input is disabled again after the short wait, so it is off when placement starts even if
		// something enabled it during that wait.
		InputController.Instance.DisableInput ();
		// NormalBlocks becomes the ordered list of target blocks; NormalBlocksTemp keeps the full
		// shuffled order while the adjacent pair is moved to the front.
		List<BlockManager> NormalBlocks = new List<BlockManager> ();
		List<BlockManager> NormalBlocksTemp = new List<BlockManager> ();
		for(int i = 0; i < totalUsebleBlockList.Count; i++)
		{
			// A block qualifies only when it has a candy, its _BlockType is 42 to 51 inclusive and
			// the candy's tag is "0"; later steps read a number from character 6 of these candies'
			// names.
			if(totalUsebleBlockList[i] != null
			   && totalUsebleBlockList[i]._Candy != null
			   && totalUsebleBlockList[i]._BlockType > 41
			   && totalUsebleBlockList[i]._BlockType < 52
			   && totalUsebleBlockList[i]._Candy.tag == "0")
				NormalBlocks.Add (totalUsebleBlockList [i]);
		}
		// With fewer than 5 qualifying blocks, shouldCallBoostPowers is set, and this makes the
		// branches for ids 7 to 10 below skip their placement; ids 11 and 12 do not check it. This
		// line only ever sets the flag and never clears it.
		if(NormalBlocks.Count < 5)
			shouldCallBoostPowers = true;
		// Shuffling randomises which blocks receive the powers on each pass.
		if(NormalBlocks.Count > 0)
			ShuffleGenericList<BlockManager> (NormalBlocks);
		// Pair search: the first block, in shuffled order, that has another candidate among its
		// _AllAdjacentBlocks becomes TempBlock1, and that neighbour becomes TempBlock2. TempBlock1
		// is overwritten on every pass until TempBlock2 is found, so it ends up as the block whose
		// neighbour matched.
		if(NormalBlocks.Count > 1)
		{
			BlockManager TempBlock1 = null, TempBlock2 = null;
			foreach(BlockManager item in NormalBlocks)
			{
				// Every item is copied into NormalBlocksTemp, even after the pair is found, so the
				// temp list holds the full shuffled order.
				NormalBlocksTemp.Add (item);
				if(TempBlock2 == null)
				{
					TempBlock1 = item;
					foreach(BlockManager item2 in item._AllAdjacentBlocks)
					{
						if(NormalBlocks.Contains (item2))
						{
							TempBlock2 = item2;
							break;
						}
					}
				}
			}
			// If no pair is found, TempBlock2 stays null and the shuffled order is kept. Example:
			// shuffled [A,B,C,D] where A and C are neighbours: A is checked first and C is found,
			// giving [A,C,B,D].
			if(TempBlock1 != null && TempBlock2 != null)
			{
				NormalBlocks.Clear ();
				NormalBlocks.Add (TempBlock1);
				NormalBlocks.Add (TempBlock2);
				// The Contains check keeps the pair from being added twice, so the list length is
				// unchanged.
				foreach(BlockManager item in NormalBlocksTemp)
				{
					if(!NormalBlocks.Contains (item))
						NormalBlocks.Add (item);
				}
			}
		}
		#endregion
		// BlockIndex is shared across all powers and advances after every placement.
		// bosslevelDelay counts the boss waits already spent, so the 3-unit boss wait happens at
		// most once per pass.
		int BlockIndex = 0;
		int bosslevelDelay = 0;

		// Only entries flagged isUsed or isGetFreePower are processed, and their list order sets
		// the placement order.
		foreach(PowerDetails p in GameProcess.instance.powerDetails)
		{
			if(p.isUsed || p.isGetFreePower)
			{
				bool isNotFreePower = true;
				bool isAssingReward = false;

				// The loop runs GetFreePowerCount + 1 passes, and its bound is read again on each
				// pass, so the decrement for ids 11 and 12 shortens it. Example: id 11 with isUsed
				// and GetFreePowerCount 2: pass 0 is paid and clears isUsed, pass 1 is free and
				// drops the count to 1, and pass 2 fails 2 <= 1, giving one paid and one free
				// placement.
				for(int COuntData = 0; COuntData <= p.GetFreePowerCount; COuntData++)
				{
					isNotFreePower = true;

					// Pass 0 with isUsed is a paid use: isNotFreePower stays true, so stored stock
					// is charged further down.
					if(COuntData == 0 && p.isUsed)
					{
						isAssingReward = true;


						// For ids 11 and 12, isUsed is cleared on the shared PowerDetails object;
						// other ids keep their flag set.
						if(p.power_id == 11 || p.power_id == 12)
							p.isUsed = false;
					}
					else if(COuntData > 0 && p.isGetFreePower && p.GetFreePowerCount > 0)
					{

						// Ids 11 and 12 also clear the free flag and use up one free count on the
						// shared object, which ends this loop early, as traced above.
						if(p.power_id == 11 || p.power_id == 12)
						{
							p.isGetFreePower = false;
							p.GetFreePowerCount--;
						}

						
						// Free copies skip the stock decrement but still count toward
						// BoostPowerUsed and the use-count field of the statistic strings.
						isNotFreePower = false;

						isAssingReward = true;
					}


					if(isAssingReward)
					{
						LevelData data = null;
						CageModeLevelData data1 = null;
						// Outside cage mode, the current level's LevelData counts the use. In cage
						// mode the record is looked up by the server date formatted as yyyy-MM-dd;
						// when none exists, data1 stays null and no cage statistics are written.
						if(UserProfile.instance.levelmode != UserProfile.LevelMode.Cage)
						{
							data = UserProfile.instance.GetLevelData (UserProfile.CurrentLevel);
							data.BoostPowerUsed++;
						}
						else
						{
							data1 = UserProfile.instance.GetCageModeLeveldata(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"));
							if(data1 != null)
								data1.BoostPowerUsed++;
						}

						// Ids 7 to 10 place only while shouldCallBoostPowers is false; it is set
						// above when fewer than 5 ordinary blocks exist.
						if (p.power_id == 7 && !shouldCallBoostPowers) {


							// On boss levels (bossNo above 0) that are not in HelpLevelNoList, the
							// first power of the pass waits 3 units first; bosslevelDelay then
							// blocks any repeat of this wait.
							if (bossNo > 0 && bosslevelDelay == 0 && !GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel))
							{
								bosslevelDelay++;
								yield return new WaitForSeconds (TimeDecreaseFactor * 3f);
							}
							// The candy number is the single character at index 6 of the candy's
							// name; int.Parse throws if that character is not a digit.
							int candyNo = int.Parse ((NormalBlocks [BlockIndex]._Candy).name.Substring (6, 1));
							if(isNotFreePower)
							{
								int  powerStoreCount = UserProfile.instance.GetPowerCount(7);
								UserProfile.instance.SetPowerCount (7,powerStoreCount - 1);
							}
							if(data != null)
							{
								// The statistic string holds two numbers joined by '_'. The field
								// after the underscore is the use count and is incremented; the
								// field before it is rewritten with the stock left after the
								// charge above. Example: "5_2" with stock now 4 becomes "4_3".
								int count = data.RainbowPower.Split('_')[1].TryParseInt();
								count++;
								data.RainbowPower = UserProfile.instance.GetPowerCount(7).ToString()+"_"+count.ToString();
							}
							if(data1 != null)
							{
								int count = data1.RainbowPower.Split('_')[1].TryParseInt();
								count++;
								data1.RainbowPower = UserProfile.instance.GetPowerCount(7).ToString()+"_"+count.ToString();
							}
							
							// The sound and a pooled particle mark the target; the particle is
							// placed at the block's x and y, with z reduced by 6.
							StartCoroutine (PlayClip (GamePlaySounds.instance.PowerPlacingSound_Boost));
						
							Transform powerAnim =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
							powerAnim.position =  new Vector3 (NormalBlocks [BlockIndex]._Block.position.x, NormalBlocks [BlockIndex]._Block.position.y, NormalBlocks [BlockIndex]._Block.position.z - 6);
							yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
							// A fixed 2500 points go through AddScore with a zero position and
							// "-1". The candy is then turned into power type 4 by a coroutine that
							// is started but not awaited.
							AddScore(2500,Vector3.zero,"-1");
							StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex], 4, false, false, false, false, candyNo, "R"));
						} else if (p.power_id == 8 && !shouldCallBoostPowers) {


							if (bossNo > 0 && bosslevelDelay == 0 && !GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel))
							{
								bosslevelDelay++;
								yield return new WaitForSeconds (TimeDecreaseFactor * 3f);
							}
						
							// Power 8 updates no statistic string, only BoostPowerUsed and the
							// stored stock.
							int candyNo = int.Parse ((NormalBlocks [BlockIndex]._Candy).name.Substring (6, 1));
						
							if(isNotFreePower)
							{
								int  powerStoreCount = UserProfile.instance.GetPowerCount(8);
								UserProfile.instance.SetPowerCount (8,powerStoreCount - 1);
							}
						

							StartCoroutine (PlayClip (GamePlaySounds.instance.PowerPlacingSound_Boost));
						
							Transform powerAnim =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
							powerAnim.position =  new Vector3 (NormalBlocks [BlockIndex]._Block.position.x, NormalBlocks [BlockIndex]._Block.position.y, NormalBlocks [BlockIndex]._Block.position.z - 6);
							yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
							// The main block gets type 2 with the fifth flag set to true, then
							// exactly one neighbour gets type 1.
							StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex], 2, false, false, true, false, candyNo, "R"));
							bool isPowerGenerated = false;
							// The neighbour chosen is the first, in the order right, left, down,
							// up, whose candy tag is "0".
							if (NormalBlocks [BlockIndex]._RightAdjacentBlock != null && NormalBlocks [BlockIndex]._RightAdjacentBlock._Candy != null && NormalBlocks [BlockIndex]._RightAdjacentBlock._Candy.tag == "0") {
								int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._RightAdjacentBlock._Candy).name.Substring (6, 1));
							
								yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
								isPowerGenerated = true;
								StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._RightAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
							}
							else if (NormalBlocks [BlockIndex]._LeftAdjacentBlock != null && NormalBlocks [BlockIndex]._LeftAdjacentBlock._Candy != null && NormalBlocks [BlockIndex]._LeftAdjacentBlock._Candy.tag == "0") {
								int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._LeftAdjacentBlock._Candy).name.Substring(6,1));
							
								Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
								powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.z - 6);
								
								yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
								isPowerGenerated = true;
								StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._LeftAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
							}
							else if (NormalBlocks [BlockIndex]._DownAdjacentBlock != null && NormalBlocks [BlockIndex]._DownAdjacentBlock._Candy != null && NormalBlocks [BlockIndex]._DownAdjacentBlock._Candy.tag == "0") {
								int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._DownAdjacentBlock._Candy).name.Substring(6,1));
							
								Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
								powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.z - 6);
								
								yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
								isPowerGenerated = true;
								StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._DownAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
							}
							else if (NormalBlocks [BlockIndex]._UpAdjacentBlock != null && NormalBlocks [BlockIndex]._UpAdjacentBlock._Candy != null && NormalBlocks [BlockIndex]._UpAdjacentBlock._Candy.tag == "0") {
								int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._UpAdjacentBlock._Candy).name.Substring(6,1));
							
								Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
								powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.z - 6);
								
								yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
								isPowerGenerated = true;
								StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._UpAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
							}
							// If no neighbour has a tag "0" candy, the same order is tried again
							// accepting any candy. Only this fallback adds the 2500 score, and it
							// adds it even when no neighbour has a candy at all.
							if(!isPowerGenerated)
							{
								
								if (NormalBlocks [BlockIndex]._RightAdjacentBlock != null && NormalBlocks [BlockIndex]._RightAdjacentBlock._Candy != null) {
									int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._RightAdjacentBlock._Candy).name.Substring (6, 1));
									
									Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
									powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._RightAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._RightAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._RightAdjacentBlock._Block.position.z - 6);
									
									yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
									isPowerGenerated = true;
									StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._RightAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
								}
								else if (NormalBlocks [BlockIndex]._LeftAdjacentBlock != null && NormalBlocks [BlockIndex]._LeftAdjacentBlock._Candy != null) {
									int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._LeftAdjacentBlock._Candy).name.Substring (6, 1));
									
									Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
									powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.z - 6);

									yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
									isPowerGenerated = true;
									StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._LeftAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
								}
								else if (NormalBlocks [BlockIndex]._DownAdjacentBlock != null && NormalBlocks [BlockIndex]._DownAdjacentBlock._Candy != null) {
									int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._DownAdjacentBlock._Candy).name.Substring (6, 1));
									
									Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
									powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.z - 6);
									
									yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
									isPowerGenerated = true;
									StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._DownAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
								}
								else if (NormalBlocks [BlockIndex]._UpAdjacentBlock != null && NormalBlocks [BlockIndex]._UpAdjacentBlock._Candy != null) {
									int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._UpAdjacentBlock._Candy).name.Substring (6, 1));
									
									Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
									powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.z - 6);
									
									yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
									isPowerGenerated = true;
									StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._UpAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
								}


								AddScore(2500,Vector3.zero,"-1");



							
							}
						} else if (p.power_id == 9 && !shouldCallBoostPowers) {
							if (bossNo > 0 && bosslevelDelay == 0 && !GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel))
							{
								bosslevelDelay++;
								yield return new WaitForSeconds (TimeDecreaseFactor * 3f);
							}
							// On level 8, when the level has never been retried, the bomb is
							// placed on the block at _BlockList[3][3] by overwriting BlockIndex.
							// Later placements continue counting from that index.
							if(UserProfile.CurrentLevel == 8)
							{
								LevelData level = UserProfile.instance.GetLevelData (UserProfile.CurrentLevel);
								if(level != null
								   && level.TotalLevelRetry == 0)
									BlockIndex = NormalBlocks.FindIndex(o=>o._Block == _BlockList[3][3]._Block && o._Candy != null);
							}
							int candyNo = int.Parse ((NormalBlocks [BlockIndex]._Candy).name.Substring (6, 1));
							if(isNotFreePower)
							{
								int  powerStoreCount = UserProfile.instance.GetPowerCount(9);
								UserProfile.instance.SetPowerCount (9,powerStoreCount - 1);
							}
							if(data != null)
							{
								// BombPower uses the same two-field layout as the rainbow
								// statistic.
								int count = data.BombPower.Split('_')[1].TryParseInt();
								count++;
								data.BombPower = UserProfile.instance.GetPowerCount(9).ToString()+"_"+count.ToString();
							}
							if(data1 != null)
							{
								int count = data1.BombPower.Split('_')[1].TryParseInt();
								count++;
								data1.BombPower = UserProfile.instance.GetPowerCount(9).ToString()+"_"+count.ToString();
							}
						
							StartCoroutine (PlayClip (GamePlaySounds.instance.PowerPlacingSound_Boost));
						
							Transform powerAnim =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
							powerAnim.position =  new Vector3 (NormalBlocks [BlockIndex]._Block.position.x, NormalBlocks [BlockIndex]._Block.position.y, NormalBlocks [BlockIndex]._Block.position.z - 6);
							yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
							// 1500 points are added, then power type 3 with direction "R" is
							// placed on the block.
							AddScore(1500,Vector3.zero,"-1");

							StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex], 3, false, false, false, false, candyNo, "R"));
						} else if (p.power_id == 10 && !shouldCallBoostPowers) {


							if (bossNo > 0 && bosslevelDelay == 0 && !GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel))
							{
								bosslevelDelay++;
								yield return new WaitForSeconds (TimeDecreaseFactor * 3f);
							}
						


							// Power 10 waits an extra 0.2 units before reading the candy. It then
							// places type 3 with direction "L" and the fifth flag set on the main
							// block, and handles neighbours with the same two-round rule as power
							// 8, with a 3500 score in the fallback.
							yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);

							int candyNo = int.Parse ((NormalBlocks [BlockIndex]._Candy).name.Substring (6, 1));

							if(isNotFreePower)
							{
								int  powerStoreCount = UserProfile.instance.GetPowerCount(10);
								UserProfile.instance.SetPowerCount (10,powerStoreCount - 1);
							}
						

							StartCoroutine (PlayClip (GamePlaySounds.instance.PowerPlacingSound_Boost));
						
							Transform powerAnim =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
							powerAnim.position =  new Vector3 (NormalBlocks [BlockIndex]._Block.position.x, NormalBlocks [BlockIndex]._Block.position.y, NormalBlocks [BlockIndex]._Block.position.z - 6);
							yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
							StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex], 3, false, false, true, false, candyNo, "L"));
							
							bool isPowerGenerated = false;
							if (NormalBlocks [BlockIndex]._RightAdjacentBlock != null && NormalBlocks [BlockIndex]._RightAdjacentBlock._Candy != null && NormalBlocks [BlockIndex]._RightAdjacentBlock._Candy.tag == "0") {
								int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._RightAdjacentBlock._Candy).name.Substring (6, 1));
							
								yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
								isPowerGenerated = true;
								StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._RightAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
							}
							else if (NormalBlocks [BlockIndex]._LeftAdjacentBlock != null && NormalBlocks [BlockIndex]._LeftAdjacentBlock._Candy != null && NormalBlocks [BlockIndex]._LeftAdjacentBlock._Candy.tag == "0") {
								int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._LeftAdjacentBlock._Candy).name.Substring(6,1));
							
								Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
								powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.z - 6);
								
								yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
								isPowerGenerated = true;
								StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._LeftAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
							}
							else if (NormalBlocks [BlockIndex]._DownAdjacentBlock != null && NormalBlocks [BlockIndex]._DownAdjacentBlock._Candy != null && NormalBlocks [BlockIndex]._DownAdjacentBlock._Candy.tag == "0") {
								int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._DownAdjacentBlock._Candy).name.Substring(6,1));
							
								Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
								powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.z - 6);
								
								yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
								isPowerGenerated = true;
								StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._DownAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
							}
							else if (NormalBlocks [BlockIndex]._UpAdjacentBlock != null && NormalBlocks [BlockIndex]._UpAdjacentBlock._Candy != null && NormalBlocks [BlockIndex]._UpAdjacentBlock._Candy.tag == "0") {
								int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._UpAdjacentBlock._Candy).name.Substring(6,1));
							
								Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
								powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.z - 6);
								
								yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
								isPowerGenerated = true;
								StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._UpAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
							}
							if(!isPowerGenerated)
							{
								
								if (NormalBlocks [BlockIndex]._RightAdjacentBlock != null && NormalBlocks [BlockIndex]._RightAdjacentBlock._Candy != null) {
									int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._RightAdjacentBlock._Candy).name.Substring (6, 1));
									
									Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
									powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._RightAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._RightAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._RightAdjacentBlock._Block.position.z - 6);
									
									yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
									isPowerGenerated = true;
									StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._RightAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
								}
								else if (NormalBlocks [BlockIndex]._LeftAdjacentBlock != null && NormalBlocks [BlockIndex]._LeftAdjacentBlock._Candy != null) {
									int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._LeftAdjacentBlock._Candy).name.Substring (6, 1));
									
									Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
									powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._LeftAdjacentBlock._Block.position.z - 6);
									
									yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
									isPowerGenerated = true;
									StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._LeftAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
								}
								else if (NormalBlocks [BlockIndex]._DownAdjacentBlock != null && NormalBlocks [BlockIndex]._DownAdjacentBlock._Candy != null) {
									int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._DownAdjacentBlock._Candy).name.Substring (6, 1));
									
									Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
									powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._DownAdjacentBlock._Block.position.z - 6);
									
									yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
									isPowerGenerated = true;
									StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._DownAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
								}
								else if (NormalBlocks [BlockIndex]._UpAdjacentBlock != null && NormalBlocks [BlockIndex]._UpAdjacentBlock._Candy != null) {
									int candyNo_1 = int.Parse ((NormalBlocks [BlockIndex]._UpAdjacentBlock._Candy).name.Substring (6, 1));
									
									Transform powerAnim1 =  ParticleSpawner.ParticlePool.Spawn("jelly_bean_generate (1)");
									powerAnim1.position =  new Vector3 (NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.x, NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.y, NormalBlocks [BlockIndex]._UpAdjacentBlock._Block.position.z - 6);
									
									yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
									isPowerGenerated = true;
									StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex]._UpAdjacentBlock, 1, false, false, false, false, candyNo_1, "R"));
								}
								AddScore(3500,Vector3.zero,"-1");
								
								
								
								
							}

						} else if (p.power_id == 11) {
							// Power 11 ignores shouldCallBoostPowers and places nothing on
							// NormalBlocks; it charges stock and updates OnFirePower before any
							// wait.
							if(isNotFreePower)
							{
								int  powerStoreCount = UserProfile.instance.GetPowerCount(11);
								UserProfile.instance.SetPowerCount (11,powerStoreCount - 1);
							}
							if(data != null)
							{
								int count = data.OnFirePower.Split('_')[1].TryParseInt();
								count++;
								data.OnFirePower = UserProfile.instance.GetPowerCount(11).ToString()+"_"+count.ToString();
							}
							if(data1 != null)
							{
								int count = data1.OnFirePower.Split('_')[1].TryParseInt();
								count++;
								data1.OnFirePower = UserProfile.instance.GetPowerCount(11).ToString()+"_"+count.ToString();
							}

							// The wait is 3 units if this is the first boss wait, otherwise 1.5.
							// On bossNo 3, a further 4-unit wait follows while fewer than two boss
							// waits have run. Example: bossNo 3 with no earlier boss wait gives 3
							// + 4 + 0.3 = 7.3 units; if power 7 already spent the first wait, 1.5
							// + 4 + 0.3.
							if (bossNo > 0 && bosslevelDelay == 0 && !GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel)) {
								bosslevelDelay++;
								yield return new WaitForSeconds (TimeDecreaseFactor * 3f);
							} else
								yield return new WaitForSeconds (TimeDecreaseFactor * 1.5f);

							if (bossNo == 3 && bosslevelDelay < 2 && !GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel)) {
								bosslevelDelay++;
								yield return new WaitForSeconds (TimeDecreaseFactor * 4f);
							}

							yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
							AddScore (3000,Vector3.zero,"-1");
							// onFireClick is started by name with true and yielded on, so the pass
							// waits until it finishes before the next placement.
							yield return StartCoroutine("onFireClick",true);


						} else if (p.power_id == 12) {

							if (bossNo > 0 && bosslevelDelay == 0 && !GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel)) {
								bosslevelDelay++;
								yield return new WaitForSeconds (TimeDecreaseFactor * 3f);
							}
							if(isNotFreePower)
							{
								int  powerStoreCount = UserProfile.instance.GetPowerCount(12);
								UserProfile.instance.SetPowerCount (12,powerStoreCount - 1);
							}
							if(data != null)
							{
								int count = data.MovesPlusPower.Split('_')[1].TryParseInt();
								count++;
								data.MovesPlusPower = UserProfile.instance.GetPowerCount(12).ToString()+"_"+count.ToString();
							}
							if(data1 != null)
							{
								int count = data1.MovesPlusPower.Split('_')[1].TryParseInt();
								count++;
								data1.MovesPlusPower = UserProfile.instance.GetPowerCount(12).ToString()+"_"+count.ToString();
							}
							// MoveIncrease is started by name with 3 and awaited in the same way;
							// power 12 waits on a boss only if it is the first.
							yield return StartCoroutine("MoveIncrease",3);
							
						}
						// The index advances for every placement, including ids 11 and 12, which
						// use no block. Example: with powers in the order 11 then 7, power 7 lands
						// on NormalBlocks[1], the second block of the adjacent pair.
						BlockIndex++;
						// Each placement saves its record at once: level data is updated with the
						// episode's _isSpecialEpisode value when EpisodeScreenManager exists, and
						// cage data goes through UpdateCageModeLevelData.
						if(data != null)
							UserProfile.instance.UpdateLevelData(data, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
						if(data1 != null)
							UserProfile.instance.UpdateCageModeLevelData(data1, true);


					}
				}
			}
		}
		// The user XML document is written out once, after all powers. If the coroutine is stopped
		// before this point, the flag stays true and input stays disabled.
		XMLParser.SaveXML(UserProfile.instance.xdoc_userData, UserProfile.instance.userData_XML_Name);
		BoostPowersCallFirstTime = false;
		InputController.Instance.EnableInput ();
	}
}
