/*
 * Draws the level editor's settings panel for one boss with Unity's immediate-mode GUI, chosen by
 * bossId 1, 2 or 3, and writes each widget's value straight back into fields of the GameEditor
 * partial class on every call. For the chosen boss, a toggle opens a scrolled list of attack
 * kinds. Each row is an icon, a checkbox and, while checked, a text field of at most three
 * characters, with an attack interval field below the list. A second toggle opens a column of
 * seven colors, each with a two-character field. All entries stay strings here, and the Back
 * button changes screen flags that other code reads to choose the next screen.
 */
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{
	/// <summary>
	/// Each bossId branch is a separate if whose condition excludes the others, so at most one boss
	/// block runs. For any value other than 1, 2 or 3, only the Back button is drawn. The method
	/// has to be called again on every GUI pass, because the Toggle and TextField calls both draw
	/// the widgets and return the edited values.
	/// </summary>
	void BossWindow(int bossId)
	{
		// Boss 1 has the longest list, 18 attack rows. Its scroll content is 470 pixels tall,
		// enough for 18 rows at 25 pixels each (last row at y 425, bottom at 445) inside a
		// 230-pixel visible area.
		if (bossId == 1) {
/************************** BOSS1 ATTACK  *********************/	
			BossAttackProb = GUI.Toggle (new Rect (10, 5, 170, 20), BossAttackProb, "Boss Attack Probablity");
			// The scroll view, its rows and the interval field are drawn only while BossAttackProb
			// is on. Turning it off hides them but leaves every stored flag and string unchanged.
			if (BossAttackProb) {
				// scrollPosition3 carries the scroll offset from one call to the next and is the
				// same field for all three bosses, so the offset left on one boss panel is reused
				// when another is shown.
				scrollPosition3 = GUI.BeginScrollView (new Rect (10, 30, 240, 230), scrollPosition3, new Rect (0, 0, 150, 470));
				// m_iScrollVal is the y position of the current row inside the scroll content. It
				// advances 25 pixels per row for 20-pixel widgets, leaving a 5-pixel gap.
				int m_iScrollVal = 0;
				// All icons are drawn first, in their own column at x 110. Each icon lines up with
				// a checkbox only because both passes start at y 0 and step by 25. Reordering one
				// list without the other would put icons beside the wrong attacks.
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/boss_box_1", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/boss_box_2", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Health_2", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Health_2", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Health_2", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Health_2", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				// Textures are looked up through Resources.Load by path on every call rather than
				// cached in a field. A path that loads nothing makes the cast yield null for that
				// row.
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Licorice", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/Licorice2", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/fourLayer", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/threeLayer", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/twoLayer", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/oneLayer", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				// This reset to 0 starts the checkbox pass back at the first icon's row, so the
				// increment just before it has no effect.
				m_iScrollVal = 0;
				// The array index chosen for each row, not the row's position, is what ties a
				// checkbox to an attack kind. The rows use indices 31, 32, 3 through 12, 20, 21
				// and 24 through 27, in that order, and the other indices are never touched by
				// this panel.
				boss1AttacksList[31] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[31], "boss_box_1");
				// The probability field appears only while its checkbox is ticked. Its text stays
				// in boss1AttacksListProb when the box is unticked and shows up again on
				// re-ticking. The limit of 3 characters fits values such as "100", but letters are
				// not rejected.
				if (boss1AttacksList[31]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[31] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[31], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[32] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[32], "boss_box_2");
				if (boss1AttacksList[32]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[32] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[32], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				// From here to index 12 the labels and indices follow a fixed pattern. To add an
				// attack, add a row with a free index and a matching icon line in the block above,
				// and make the content height at least 25 times the row count.
				boss1AttacksList[3] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[3], "2s-0j-c");
				if (boss1AttacksList[3]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[3] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[3], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[4] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[4], "1s-2j-c");
				if (boss1AttacksList[4]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[4] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[4], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[5] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[5], "1s-1j-c");
				if (boss1AttacksList[5]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[5] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[5], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[6] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[6], "1s-0j-c");
				if (boss1AttacksList[6]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[6] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[6], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[7] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[7], "2s-2j-e");
				if (boss1AttacksList[7]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[7] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[7], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[8] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[8], "2s-1j-e");
				if (boss1AttacksList[8]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[8] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[8], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[9] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[9], "2s-0j-e");
				if (boss1AttacksList[9]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[9] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[9], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[10] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[10], "1s-2j-e");
				if (boss1AttacksList[10]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[10] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[10], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[11] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[11], "1s-1j-e");
				if (boss1AttacksList[11]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[11] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[11], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[12] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[12], "1s-0j-e");
				if (boss1AttacksList[12]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[12] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[12], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				// The indices jump from 12 to 20 and then to 24 to 27, so this list does not cover
				// a continuous range of the arrays.
				boss1AttacksList[20] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[20], "Shell");
				if (boss1AttacksList[20]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[20] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[20], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[21] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[21], "Shell_2");
				if (boss1AttacksList[21]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[21] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[21], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[24] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[24], "4th Layer");
				if (boss1AttacksList[24]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[24] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[24], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[25] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[25], "3rd Layer");
				if (boss1AttacksList[25]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[25] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[25], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[26] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[26], "2nd Layer");
				if (boss1AttacksList[26]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[26] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[26], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				boss1AttacksList[27] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss1AttacksList[27], "1st Layer");
				if (boss1AttacksList[27]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Prob");
					boss1AttacksListProb[27] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss1AttacksListProb[27], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				// EndScrollView closes the scroll view opened inside the same if block. Keeping
				// the pair inside one branch stops a Begin without an End when the toggle is off.
				GUI.EndScrollView ();
				// The attack interval sits below the scroll area at a fixed y of 270. It writes to
				// bossAttackInterval, a single field shared by all three bosses, as a string of at
				// most three characters.
				GUI.Label (new Rect (10, 270, 160, 20), "Attack interval");
				bossAttackInterval = GUI.TextField (new Rect (100, 270, 50, 20), bossAttackInterval, 3);
			}
/***********************BOSS1 ATTACK Done *************************/
		
			BossAttackIceCreamHealth = GUI.Toggle (new Rect (310, 0, 170, 20), BossAttackIceCreamHealth, "Boss Health Reduce Count");
			// The seven colors are rows 25 pixels apart, from y 30 down to y 180. They use slots 1
			// to 7 of ColorToDisplayForBoss and ColorToDisplayProbForBoss, and slot 0 is never
			// read or written here.
			if (BossAttackIceCreamHealth) {
				ColorToDisplayForBoss [1] = GUI.Toggle (new Rect (310, 30, 80, 20), ColorToDisplayForBoss [1], "Blue");
				if (ColorToDisplayForBoss [1]) {
					// Color values are capped at two characters, such as "15". Like the attack
					// fields, the text is kept as typed and is not checked as a number here.
					ColorToDisplayProbForBoss [1] = GUI.TextField (new Rect (400, 30, 30, 20), ColorToDisplayProbForBoss [1], 2);
				}
/***** 2 *****/
				ColorToDisplayForBoss [2] = GUI.Toggle (new Rect (310, 55, 80, 20), ColorToDisplayForBoss [2], "Orange");
				if (ColorToDisplayForBoss [2]) {
					ColorToDisplayProbForBoss [2] = GUI.TextField (new Rect (400, 55, 30, 20), ColorToDisplayProbForBoss [2], 2);
				}
/***** 3 *****/ 
				ColorToDisplayForBoss [3] = GUI.Toggle (new Rect (310, 80, 80, 20), ColorToDisplayForBoss [3], "Chocolate");
				if (ColorToDisplayForBoss [3]) {
					ColorToDisplayProbForBoss [3] = GUI.TextField (new Rect (400, 80, 30, 20), ColorToDisplayProbForBoss [3], 2);
				}
/***** 4 ******/ 
				ColorToDisplayForBoss [4] = GUI.Toggle (new Rect (310, 105, 80, 20), ColorToDisplayForBoss [4], "Yellow");
				if (ColorToDisplayForBoss [4]) {
					ColorToDisplayProbForBoss [4] = GUI.TextField (new Rect (400, 105, 30, 20), ColorToDisplayProbForBoss [4], 2);
				}
/********* 5 **********/ 
				ColorToDisplayForBoss [5] = GUI.Toggle (new Rect (310, 130, 80, 20), ColorToDisplayForBoss [5], "Green");
				if (ColorToDisplayForBoss [5]) {
					ColorToDisplayProbForBoss [5] = GUI.TextField (new Rect (400, 130, 30, 20), ColorToDisplayProbForBoss [5], 2);
				}
/********* 6 **********/
				ColorToDisplayForBoss [6] = GUI.Toggle (new Rect (310, 155, 80, 20), ColorToDisplayForBoss [6], "Red");
				if (ColorToDisplayForBoss [6]) {
					ColorToDisplayProbForBoss [6] = GUI.TextField (new Rect (400, 155, 30, 20), ColorToDisplayProbForBoss [6], 2);
				}
/********** 7 **************/
				ColorToDisplayForBoss [7] = GUI.Toggle (new Rect (310, 180, 80, 20), ColorToDisplayForBoss [7], "Pink");
				if (ColorToDisplayForBoss [7]) {
					ColorToDisplayProbForBoss [7] = GUI.TextField (new Rect (400, 180, 30, 20), ColorToDisplayProbForBoss [7], 2);
				}
			}
		}
		// Boss 2 lists two attacks. Its content height is 400 pixels, far more than the two rows
		// need, so the list can scroll past empty space.
		if (bossId == 2) {
/********* BOSS 2 Attack   **************/
			BossAttackProb = GUI.Toggle (new Rect (10, 5, 170, 20), BossAttackProb, "Boss Attack Probablity");
			if (BossAttackProb) {
				scrollPosition3 = GUI.BeginScrollView (new Rect (10, 30, 240, 230), scrollPosition3, new Rect (0, 0, 150, 400));
				int m_iScrollVal = 0;
				// The icons for this boss are drawn at x 100 instead of 110. They still line up by
				// row with the checkboxes that follow.
				GUI.DrawTexture (new Rect (100, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/WiredBlock", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				GUI.DrawTexture (new Rect (100, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/layer_5", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				m_iScrollVal = 0;
				// Slot 30 of boss2AttacksList is set to false on every call while the attack list
				// is open. Any true value written there by other code is cleared as soon as this
				// panel shows its list.
				boss2AttacksList[30] = false;
				// For boss 2 the field is labeled Count and placed at x 175, but it still writes
				// into boss2AttacksListProb under the same index as its checkbox.
				boss2AttacksList[15] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss2AttacksList[15], "W-0j-C");
				if (boss2AttacksList[15]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Count");
					boss2AttacksListProb[15] = GUI.TextField (new Rect (175, m_iScrollVal, 25, 20), boss2AttacksListProb[15], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				// Slot 33 is the second row. Its icon is the second texture drawn above, at y 25.
				boss2AttacksList[33] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss2AttacksList[33], "Layer_5");
				if (boss2AttacksList[33]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Count");
					boss2AttacksListProb[33] = GUI.TextField (new Rect (175, m_iScrollVal, 25, 20), boss2AttacksListProb[33], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				GUI.EndScrollView ();
				GUI.Label (new Rect (10, 270, 160, 20), "Attack interval");
				// This is the same bossAttackInterval field that bosses 1 and 3 edit, so a value
				// typed on one boss panel appears on the others.
				bossAttackInterval = GUI.TextField (new Rect (100, 270, 50, 20), bossAttackInterval, 3);
			}
/********* BOSS 2 Attack DONE  **************/
			
			BossAttackIceCreamHealth = GUI.Toggle (new Rect (310, 0, 170, 20), BossAttackIceCreamHealth, "Boss Health Reduce Count");
			// The color block writes to the same ColorToDisplayForBoss and
			// ColorToDisplayProbForBoss slots as on every other boss, so the color settings are
			// one shared set, not one per boss.
			if (BossAttackIceCreamHealth) {
				ColorToDisplayForBoss [1] = GUI.Toggle (new Rect (310, 30, 80, 20), ColorToDisplayForBoss [1], "Blue");
				if (ColorToDisplayForBoss [1]) {
					ColorToDisplayProbForBoss [1] = GUI.TextField (new Rect (400, 30, 30, 20), ColorToDisplayProbForBoss [1], 2);
				}
/***** 2 *****/
				ColorToDisplayForBoss [2] = GUI.Toggle (new Rect (310, 55, 80, 20), ColorToDisplayForBoss [2], "Orange");
				if (ColorToDisplayForBoss [2]) {
					ColorToDisplayProbForBoss [2] = GUI.TextField (new Rect (400, 55, 30, 20), ColorToDisplayProbForBoss [2], 2);
				}
/***** 3 *****/ 
				ColorToDisplayForBoss [3] = GUI.Toggle (new Rect (310, 80, 80, 20), ColorToDisplayForBoss [3], "Chocolate");
				if (ColorToDisplayForBoss [3]) {
					ColorToDisplayProbForBoss [3] = GUI.TextField (new Rect (400, 80, 30, 20), ColorToDisplayProbForBoss [3], 2);
				}
/***** 4 ******/ 
				ColorToDisplayForBoss [4] = GUI.Toggle (new Rect (310, 105, 80, 20), ColorToDisplayForBoss [4], "Yellow");
				if (ColorToDisplayForBoss [4]) {
					ColorToDisplayProbForBoss [4] = GUI.TextField (new Rect (400, 105, 30, 20), ColorToDisplayProbForBoss [4], 2);
				}
/********* 5 **********/ 
				ColorToDisplayForBoss [5] = GUI.Toggle (new Rect (310, 130, 80, 20), ColorToDisplayForBoss [5], "Green");
				if (ColorToDisplayForBoss [5]) {
					ColorToDisplayProbForBoss [5] = GUI.TextField (new Rect (400, 130, 30, 20), ColorToDisplayProbForBoss [5], 2);
				}
/********* 6 **********/
				ColorToDisplayForBoss [6] = GUI.Toggle (new Rect (310, 155, 80, 20), ColorToDisplayForBoss [6], "Red");
				if (ColorToDisplayForBoss [6]) {
					ColorToDisplayProbForBoss [6] = GUI.TextField (new Rect (400, 155, 30, 20), ColorToDisplayProbForBoss [6], 2);
				}
/********** 7 **************/
				ColorToDisplayForBoss [7] = GUI.Toggle (new Rect (310, 180, 80, 20), ColorToDisplayForBoss [7], "Pink");
				if (ColorToDisplayForBoss [7]) {
					ColorToDisplayProbForBoss [7] = GUI.TextField (new Rect (400, 180, 30, 20), ColorToDisplayProbForBoss [7], 2);
				}
			}
		}
		// Boss 3 has a single attack row, at index 29, with a 400-pixel content height.
		if (bossId == 3) {
/********* BOSS 3 Attack   **************/
			BossAttackProb = GUI.Toggle (new Rect (10, 5, 170, 20), BossAttackProb, "Boss Attack Probablity");
			if (BossAttackProb) {
				scrollPosition3 = GUI.BeginScrollView (new Rect (10, 30, 240, 230), scrollPosition3, new Rect (0, 0, 150, 400));
				int m_iScrollVal = 0;
				GUI.DrawTexture (new Rect (110, m_iScrollVal, 20, 20), ((Texture2D)Resources.Load ("ImagesForCreator/chocolate", typeof(Texture2D))));
				m_iScrollVal = m_iScrollVal + 25;
				// The reset to 0 puts the checkbox on the same row as the single icon drawn at y
				// 0.
				m_iScrollVal = 0;
				// Slot 29 of boss3AttacksList decides whether its Count field is shown. The text
				// is stored in boss3AttacksListProb[29], limited to three characters.
				boss3AttacksList[29] = GUI.Toggle (new Rect (0, m_iScrollVal, 120, 20), boss3AttacksList[29], "chocolate");
				if (boss3AttacksList[29]) {
					GUI.Label (new Rect (130, m_iScrollVal, 30, 20), "Count");
					boss3AttacksListProb[29] = GUI.TextField (new Rect (165, m_iScrollVal, 25, 20), boss3AttacksListProb[29], 3);
				}
				m_iScrollVal = m_iScrollVal + 25;
				GUI.EndScrollView ();
				GUI.Label (new Rect (10, 270, 160, 20), "Attack interval");
				bossAttackInterval = GUI.TextField (new Rect (100, 270, 50, 20), bossAttackInterval, 3);
			}
/********* BOSS 3 Attack DONE  **************/
			
			BossAttackIceCreamHealth = GUI.Toggle (new Rect (310, 0, 170, 20), BossAttackIceCreamHealth, "Boss Health Reduce Count");
			// This color block uses the same positions and arrays as bosses 1 and 2, so switching
			// between boss panels shows the same ticks and values.
			if (BossAttackIceCreamHealth) {
				ColorToDisplayForBoss [1] = GUI.Toggle (new Rect (310, 30, 80, 20), ColorToDisplayForBoss [1], "Blue");
				if (ColorToDisplayForBoss [1]) {
					ColorToDisplayProbForBoss [1] = GUI.TextField (new Rect (400, 30, 30, 20), ColorToDisplayProbForBoss [1], 2);
				}
/***** 2 *****/
				ColorToDisplayForBoss [2] = GUI.Toggle (new Rect (310, 55, 80, 20), ColorToDisplayForBoss [2], "Orange");
				if (ColorToDisplayForBoss [2]) {
					ColorToDisplayProbForBoss [2] = GUI.TextField (new Rect (400, 55, 30, 20), ColorToDisplayProbForBoss [2], 2);
				}
/***** 3 *****/ 
				ColorToDisplayForBoss [3] = GUI.Toggle (new Rect (310, 80, 80, 20), ColorToDisplayForBoss [3], "Chocolate");
				if (ColorToDisplayForBoss [3]) {
					ColorToDisplayProbForBoss [3] = GUI.TextField (new Rect (400, 80, 30, 20), ColorToDisplayProbForBoss [3], 2);
				}
/***** 4 ******/ 
				ColorToDisplayForBoss [4] = GUI.Toggle (new Rect (310, 105, 80, 20), ColorToDisplayForBoss [4], "Yellow");
				if (ColorToDisplayForBoss [4]) {
					ColorToDisplayProbForBoss [4] = GUI.TextField (new Rect (400, 105, 30, 20), ColorToDisplayProbForBoss [4], 2);
				}
/********* 5 **********/ 
				ColorToDisplayForBoss [5] = GUI.Toggle (new Rect (310, 130, 80, 20), ColorToDisplayForBoss [5], "Green");
				if (ColorToDisplayForBoss [5]) {
					ColorToDisplayProbForBoss [5] = GUI.TextField (new Rect (400, 130, 30, 20), ColorToDisplayProbForBoss [5], 2);
				}
/********* 6 **********/
				ColorToDisplayForBoss [6] = GUI.Toggle (new Rect (310, 155, 80, 20), ColorToDisplayForBoss [6], "Red");
				if (ColorToDisplayForBoss [6]) {
					ColorToDisplayProbForBoss [6] = GUI.TextField (new Rect (400, 155, 30, 20), ColorToDisplayProbForBoss [6], 2);
				}
/********** 7 **************/
				ColorToDisplayForBoss [7] = GUI.Toggle (new Rect (310, 180, 80, 20), ColorToDisplayForBoss [7], "Pink");
				if (ColorToDisplayForBoss [7]) {
					ColorToDisplayProbForBoss [7] = GUI.TextField (new Rect (400, 180, 30, 20), ColorToDisplayProbForBoss [7], 2);
				}
			}
		}
		// The Back button is drawn at y 285 for every bossId, including values that match no
		// branch. It is the only control here that changes which screen is active.
		if (GUI.Button (new Rect (340, 280 + 5, 80, 20), "Back")) {
			// Setting attackScreen and clearing the objective flag and all three boss flags leaves
			// only the attack screen selected. This happens no matter which boss panel was open.
			attackScreen = true;
			objectiveScreen = false;
			boss1Screen = false;
			boss2Screen = false;
			boss3Screen = false;
		}
	}
}
