/*
 * Draws the level editor's objectives panel with Unity's immediate-mode GUI and writes each edit
 * straight into fields of the partial GameEditor class. It covers ingredient, score, jelly, stone
 * and order goals, per-board candy colour probabilities and on-fire energy settings. Unity calls
 * the window function for every GUI event, so each widget reads its current field value and stores
 * the returned value back into the same field. The Bird, Boss and Menu buttons only flip screen
 * flags and reposition editor objects. Reset restores every objective field to its default.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class GameEditor : MonoBehaviour
{
		/// <summary>
		/// The signature matches Unity's GUI.WindowFunction delegate; the body runs again on each
		/// layout and repaint event, so it must not depend on being called once.
		/// </summary>
		private void ObjectiveWindow (int windowID)
				{
						// Relabels children R0 to R8 of both InnerGridID and idsTxt with their own
						// index on every call, so the labels never show stale board numbers while
						// this panel is open.
						CurrentDisplayBoard = 1;
						for (int i = 0; i < 9; i++) {
								InnerGridID.transform.Find ("R" + i).GetComponent<TextMesh> ().text = i.ToString ();
								idsTxt.transform.Find ("R" + i).GetComponent<TextMesh> ().text = i.ToString ();
						}

						ingredient = GUI.Toggle (new Rect (5, 17, 50, 20), ingredient, "Ing");
						if (ingredient) {
								GUI.Label (new Rect (60, 0, 40, 20), "Count");
								// Counts and columns stay as raw strings; TextField caps the count
								// at 10 characters and each column list at 50.
								targetIngredient = GUI.TextField (new Rect (60, 17, 40, 20), targetIngredient, 10);
								GUI.Label (new Rect (105, 0, 60, 20), "Entry");
								ingredientEntryCol = GUI.TextField (new Rect (105, 17, 60, 20), ingredientEntryCol, 50);
								GUI.Label (new Rect (170, 0, 60, 20), "Exit");
								ingredientExitCol = GUI.TextField (new Rect (170, 17, 60, 20), ingredientExitCol, 50);
								// Shown only when several boards exist; the label tells the
								// designer to separate the other boards' exit points with
								// semicolons in the Exit field.
								if (MultiboardEnabled && MultiBoardValue > 1) {
										MultiIngredientEnable = GUI.Toggle (new Rect (100, 50, 110, 20), MultiIngredientEnable, "MultiIngEnable");
										GUI.Label(new Rect(5, 35, 250, 20), "Use  ;  to set exit point for other Boards");
								}
						}

						// Sets the Bird flag and clears the objective flag; what gets drawn next
						// depends on whichever code reads those flags.
						if (GUI.Button (new Rect (0, 300, 80, 20), "Bird")) {
								princessScreen = true;
								objectiveScreen = false;
						}

						score = GUI.Toggle (new Rect (5, 100, 50, 20), score, "Score");
						if (score) {
								targetScore = GUI.TextField (new Rect (60, 100, 70, 20), targetScore, 10);
						}

						if (GUI.Button (new Rect (260, 300, 100, 20), "Boss")) {
								objectiveScreen = false;
								attackScreen = true;
						}

						jelly = GUI.Toggle (new Rect (5, 60, 80, 20), jelly, "Jelly");
						stone = GUI.Toggle (new Rect (5, 80, 80, 20), stone, "Stone");

						order = GUI.Toggle (new Rect (5, 120, 80, 20), order, "Order");
						if (order) {
								// The three arrays are parallel, so entry k of each describes one
								// order row. orderIndices maps a row to a slot in Orders and
								// OrdersCount, so both lists need more than 55 entries, which the
								// Reset loop only guarantees when OrdersNo exceeds 55.
								int[] orderIndices = new int[] { 0, 1, 2, 3, 4, 5, 6, 22, 34, 54, 42, 43, 44, 52, 53, 55, 33, 7 };
								string[] orderNames = new string[] { "Blue", "Orange", "Purple", "Yellow", "Green", "Red", "Pink", "ColorBlast", "SixLayer", "Rock_1", "Rock_2", "jam", "ReachGoal", "Coin", "Popsicle", "Mold", "MovingObject", "boss_box" };
								string[] orderIcons = new string[] { "Candy_1", "Candy_2", "Candy_3", "Candy_4", "Candy_5", "Candy_6", "Candy_7", "Candy_6_Blast", "objSixLayer", "objrockcandy", "Collectible", "jam", "Path", "coin", "parachute", "objMold", "objRobot", "boss_box_1" };
								int orderY = 0;
								int iconY = 0;
								// Eighteen rows at 25 pixels take 450 pixels, which fits inside
								// the 500-pixel-high scroll content.
								scrollPosition = GUI.BeginScrollView (new Rect (5, 145, 180, 150), scrollPosition, new Rect (0, 0, 160, 500));
								for (int k = 0; k < orderIndices.Length; k++) {
										int index = orderIndices [k];
										Orders [index] = GUI.Toggle (new Rect (0, orderY, 95, 20), Orders [index], orderNames [k]);
										if (Orders [index]) {
												// The count field appears only while its toggle is
												// on and accepts at most 3 characters. Turning the
												// toggle off leaves the stored count unchanged.
												OrdersCount [index] = GUI.TextField (new Rect (130, orderY, 25, 20), OrdersCount [index], 3);
										}
										orderY += 25;
								}
								// Icons are drawn in a second pass with the same 25-pixel step, so
								// icon k lines up beside toggle k at x 90. Each icon is loaded
								// from Resources on every GUI event.
								for (int k = 0; k < orderIcons.Length; k++) {
										GUI.DrawTexture (new Rect (90, iconY, 20, 20), (Texture2D)Resources.Load ("ImagesForCreator/" + orderIcons [k], typeof(Texture2D)));
										iconY += 25;
								}
								GUI.EndScrollView ();
						}

						// Restores defaults. The princess lists hold 15 entries and the colour
						// lists hold 8. The per-board colour tables get 9 inner lists, so boards 1
						// to 9 can be indexed afterwards.
						if (GUI.Button (new Rect (85, 300, 80, 20), "Reset")) {
								score = false;
								boss1 = false;
								boss2 = false;
								boss3 = false;
								bossOnFire = false;
								ingredient = false;
								jelly = false;
								stone = false;
								princess = false;
								princessX = new List<string> () { "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1" };
								princessY = new List<string> () { "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1" };
								princessRow = new List<string> () { "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1" };
								princessCol = new List<string> () { "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1" };
								customDesign = new List<bool> () { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
								flipShape = new List<bool> () { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false };
								fillPrincess = false;
								isPrincessObj = true;
								doubleLayerPrincess = false;
								order = false;
								specifyColorToDisplay = false;
								ColorToDisplay = new List<bool> () { false, false, false, false, false, false, false, false };
								ColorToDisplayProb = new List<string> () { "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1" };
								// These lists and the Orders lists are cleared and refilled in
								// place, while the others are replaced with new lists.
								ColorToDisplay_new.Clear ();
								ColorToDisplayProb_new.Clear ();
								for (int i = 0; i < 9; i++) {
										ColorToDisplay_new.Add (new List<bool> () { false, false, false, false, false, false, false, false });
										ColorToDisplayProb_new.Add (new List<string> () { "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1" });
								}

								BossAttackIceCreamHealth = false;
								ColorToDisplayForBoss = new List<bool> () { false, false, false, false, false, false, false, false };
								ColorToDisplayProbForBoss = new List<string> () { "-1", "-1", "-1", "-1", "-1", "-1", "-1", "-1" };
								// Reset leaves a target score of "1000" but clears the ingredient
								// count and both column strings.
								targetScore = "1000";
								targetIngredient = string.Empty;
								ingredientExitCol = string.Empty;
								ingredientEntryCol = string.Empty;
								Orders.Clear ();
								OrdersCount.Clear ();
								for (int i = 0; i < OrdersNo; i++) {
										Orders.Add (false);
										OrdersCount.Add ("0");
								}
								OrdersProb = new List<string> () { "-1", "-1", "-1", "-1", "-1", "-1", "-1" };
								onFireOne = false;
								onFireTwo = false;
								totalMatchForOnFire = "0";
						}

						// Returns to the block screen. It clears the other screen flags, moves the
						// scroll and container objects back to their start positions, and sets
						// layer to 256 and objectRoot and SelectedObjectText back to their first
						// variants.
						if (GUI.Button (new Rect (170, 300, 80, 20), "Menu")) {
								candyScreen = false;
								blockScreen = true;
								stickScreen = false;
								objectiveScreen = false;
								personScreen = false;
								Goalpathwindow = false;
								blockScroll.transform.localPosition = new Vector3 (0, 0, 0);
								candyScroll.transform.localPosition = new Vector3 (10, 0, 0);
								BlockContainer.transform.localPosition = new Vector3 (0, 0, 0);
								CandyContainer.transform.localPosition = new Vector3 (0, 0, 0);
								ExtraContainer.transform.localPosition = new Vector3 (0, 0, 0);
								layer = 256;
								objectRoot = objectRoot1;
								SelectedObjectText = SelectedObjectText1;
								idsTxt.transform.localPosition = new Vector3 (0, 0, 0);
						}

						int width1 = 260;
						int height1 = 340;

						// The right column starts at x 260. Despite its name, height1 (340) is
						// used as the x position of the probability fields.
						specifyColorToDisplay = GUI.Toggle (new Rect (width1, 5, 400 / 2, 20), specifyColorToDisplay, "Candy Color Probability");
						if (specifyColorToDisplay) {
								// The outer index is the 1-based board number minus one, for
								// example board 2 edits ColorToDisplay_new[1]. The inner indices 1
								// to 7 are the seven colours, and slot 0 is never drawn here.
								ColorToDisplay_new [currentDisplayBoard_probability - 1] [1] = GUI.Toggle (new Rect (width1 + 0 * 50, 25 + 0 * 20, 80, 20), ColorToDisplay_new [currentDisplayBoard_probability - 1] [1], "Blue");
								if (ColorToDisplay_new [currentDisplayBoard_probability - 1] [1]) {
										// Each probability field allows 2 characters, so a typed
										// value can be at most 99. The row y is 25 + n*20, which
										// matches its toggle.
										ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [1] = GUI.TextField (new Rect (height1, 25 + 0 * 20, 25, 17), ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [1], 2);
								}
								ColorToDisplay_new [currentDisplayBoard_probability - 1] [2] = GUI.Toggle (new Rect (width1 + 0 * 50, 25 + 1 * 20, 80, 20), ColorToDisplay_new [currentDisplayBoard_probability - 1] [2], "Orange");
								if (ColorToDisplay_new [currentDisplayBoard_probability - 1] [2]) {
										ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [2] = GUI.TextField (new Rect (height1, 25 + 1 * 20, 25, 17), ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [2], 2);
								}
								ColorToDisplay_new [currentDisplayBoard_probability - 1] [3] = GUI.Toggle (new Rect (width1 + 0 * 50, 25 + 2 * 20, 80, 20), ColorToDisplay_new [currentDisplayBoard_probability - 1] [3], "Perple");
								if (ColorToDisplay_new [currentDisplayBoard_probability - 1] [3]) {
										ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [3] = GUI.TextField (new Rect (height1, 25 + 2 * 20, 25, 17), ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [3], 2);
								}
								ColorToDisplay_new [currentDisplayBoard_probability - 1] [4] = GUI.Toggle (new Rect (width1 + 0 * 50, 25 + 3 * 20, 80, 20), ColorToDisplay_new [currentDisplayBoard_probability - 1] [4], "Yellow");
								if (ColorToDisplay_new [currentDisplayBoard_probability - 1] [4]) {
										ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [4] = GUI.TextField (new Rect (height1, 25 + 3 * 20, 25, 17), ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [4], 2);
								}
								ColorToDisplay_new [currentDisplayBoard_probability - 1] [5] = GUI.Toggle (new Rect (width1 + 0 * 50, 25 + 4 * 20, 80, 20), ColorToDisplay_new [currentDisplayBoard_probability - 1] [5], "Green");
								if (ColorToDisplay_new [currentDisplayBoard_probability - 1] [5]) {
										ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [5] = GUI.TextField (new Rect (height1, 25 + 4 * 20, 25, 17), ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [5], 2);
								}
								ColorToDisplay_new [currentDisplayBoard_probability - 1] [6] = GUI.Toggle (new Rect (width1 + 0 * 50, 25 + 5 * 20, 80, 20), ColorToDisplay_new [currentDisplayBoard_probability - 1] [6], "Red");
								if (ColorToDisplay_new [currentDisplayBoard_probability - 1] [6]) {
										ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [6] = GUI.TextField (new Rect (height1, 25 + 5 * 20, 25, 17), ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [6], 2);
								}
								ColorToDisplay_new [currentDisplayBoard_probability - 1] [7] = GUI.Toggle (new Rect (width1 + 0 * 50, 25 + 6 * 20, 80, 20), ColorToDisplay_new [currentDisplayBoard_probability - 1] [7], "Pink");
								if (ColorToDisplay_new [currentDisplayBoard_probability - 1] [7]) {
										ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [7] = GUI.TextField (new Rect (height1, 25 + 6 * 20, 25, 17), ColorToDisplayProb_new [currentDisplayBoard_probability - 1] [7], 2);
								}
								if (MultiBoardValue > 1) {
										// The returned text is discarded, so this field only
										// displays the current board number and typing into it has
										// no effect.
										GUI.TextField (new Rect (320, 25 + 7 * 20, 20, 20), currentDisplayBoard_probability.ToString (), 1);
										if (GUI.Button (new Rect (270, 25 + 7 * 20, 40, 20), "Pre")) {
												// The step is clamped at 1, so pressing Pre on board
												// 1 stays on board 1.
												currentDisplayBoard_probability--;
												currentDisplayBoard_probability = currentDisplayBoard_probability <= 1 ? 1 : currentDisplayBoard_probability;
										}
										if (GUI.Button (new Rect (360, 25 + 7 * 20, 40, 20), "Next")) {
												currentDisplayBoard_probability++;
												// The step is capped at MultiBoardValue. For
												// example, with 3 boards, pressing Next on board 3
												// gives 4, which is clamped back to 3.
												currentDisplayBoard_probability = currentDisplayBoard_probability >= MultiBoardValue ? MultiBoardValue : currentDisplayBoard_probability;
										}
								}
						}
			
	
				bossOnFire = GUI.Toggle (new Rect (width1, 185, 80, 20), bossOnFire, "OnFire");
				if (bossOnFire) {
				// The scroll area is 220 pixels wide and 90 high, showing content 200 wide and 220
				// tall, so the lower fields require scrolling.
				scrollPosition5 = GUI.BeginScrollView (new Rect (width1, 200, 440 / 2, 90), scrollPosition5, new Rect (0, 0, 400 / 2, 220));
				GUI.Label (new Rect (0, 5, 50, 20), "Stripe --");
				// Each energy value is kept as a string of up to 999 characters.
				stripeHEnergy = GUI.TextField (new Rect (70, 5, 125, 18), stripeHEnergy, 999);

				// Label y values follow 5 + 2n*10 (5, 25, 45 and so on), which matches the
				// 20-pixel step of the energy fields beside them.
				GUI.Label (new Rect (0, 5 + 2 * 10, 50, 20), "Stripe |");
				stripeVEnergy = GUI.TextField (new Rect (70, 25, 125, 18), stripeVEnergy, 999);
				GUI.Label (new Rect (0, 5 + 4 * 10, 50, 20), "Stripe \\");

				stripeLEnergy = GUI.TextField (new Rect (70, 45, 125, 18), stripeLEnergy, 999);
				GUI.Label (new Rect (0, 5 + 6 * 10, 50, 20), "Stripe /");

				stripeREnergy = GUI.TextField (new Rect (70, 65, 125, 18), stripeREnergy, 999);
				GUI.Label (new Rect (0, 5 + 8 * 10, 50, 20), "Bomb");

				bombEnergy = GUI.TextField (new Rect (70, 85, 125, 18), bombEnergy, 999);
				GUI.Label (new Rect (0, 5 + 10 * 10, 50, 20), "Rainbow");

				rainbowEnergy = GUI.TextField (new Rect (70, 105, 125, 18), rainbowEnergy, 999);
				GUI.Label (new Rect (0, 5 + 12 * 10, 50, 20), "Combination");

				combEnergy = GUI.TextField (new Rect (70, 125, 125, 18), combEnergy, 999);

				// Free-text edge match probabilities in the format the label below shows: pairs
				// joined by underscores, separated by commas, with groups split by a vertical bar.
				MatchProbForEdgeBlocks = GUI.TextField (new Rect (0, 145, 195, 18), MatchProbForEdgeBlocks, 999);
				GUI.Label (new Rect (10, 160, 150, 40), "EdgeMatchProb. \n e.g. 1_2,3_4|2_3,...");

				// The RandomBlocks toggle sits below the format hint, inside the same scroll view.
				MatchProbForEdgeBlocksRandom = GUI.Toggle (new Rect (10, 145 + 35 + 10, 120, 20), MatchProbForEdgeBlocksRandom, "RandomBlocks");

				GUI.EndScrollView();
				}
		}
}
