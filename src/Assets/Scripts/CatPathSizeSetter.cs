/*
 * Sizes the strip of tiled sprites that joins two blocks, laid out horizontally or vertically by
 * isVerticle, and flashes it before hiding it. SetPathValues turns the world distance in
 * difference into sprite lengths and moves the four corner markers to the block edges.
 * SetPathValuesWithAdjacentBlocks then lengthens the borders and hides the corners beside open or
 * type 0/1 neighbours. That second step adds to the widths the first one sets, so SetPathValues
 * must run first, and it adds again each time GameProcess.UpdateGoalPath fires while this
 * component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CatPathSizeSetter : MonoBehaviour {
	public tk2dTiledSprite Path;
	public tk2dTiledSprite Border1;
	public tk2dTiledSprite Border2;
	public tk2dTiledSprite BottomBorder;
	public tk2dTiledSprite  pathImg;
	public tk2dSlicedSprite flash;
	public Transform corner_topLeft, corner_topRight, corner_bottomLeft, corner_bottomRight;

	public float difference;
	public LevelReader.GoalPathDirectionDetais LastBoardDirection;
	public float UpperOrLeftDifference, BottomOrRightDifference;
	public bool isVerticle;
	public BlockManager BlockRight;
	public BlockManager BlockLeft;
	/// <summary>
	/// Tile width in world units at scale 1; SetPathValues multiplies this field by the board scale
	/// in place, so each call scales it again.
	/// </summary>
	float basicTileValue= 0.72f;

	/// <summary>
	/// Ramps the flash alpha from 0 to 1 over 0.3 scaled seconds, then endAnimation ramps it back,
	/// so one flash lasts 0.6 × GamePlay.TimeDecreaseFactor seconds.
	/// </summary>
	public void StartAnimation() {
		iTween.ValueTo(gameObject, iTween.Hash("from",0f,"to",1f,"time",GamePlay.TimeDecreaseFactor * 0.3f,"easetype","linear","onupdate",(System.Action <object>)(newVal =>
		{
			flash.color = new Color(1f,1f,1f,(float)newVal);
		})));

		Invoke("endAnimation",0.3f*GamePlay.TimeDecreaseFactor);
	}
	void endAnimation() {
		iTween.ValueTo(gameObject, iTween.Hash("from",1f,"to",0f,"time",GamePlay.TimeDecreaseFactor * 0.3f,"easetype","linear","onupdate",(System.Action <object>)(newVal =>
		{
			flash.color = new Color(1f,1f,1f,(float)newVal);
		})));
	}

	public void SetPathValues() {

		float scale = GamePlayUI.instance.transform.Find("GamePlay").transform.localScale.x;
		basicTileValue = basicTileValue * scale;

		difference = Mathf.Abs(difference);
		// Example at scale 1 with difference 1.44: size = 1.44 × 75 / 0.72 + 15 = 165, pathImg
		// gets 165 − 120 = 45, and each border gets 1.44 × 50 / 0.72 = 100, or 86 with the
		// vertical factor 43.
		float size = ((difference * 75) / basicTileValue) + 15;
		float size2 = (difference * (isVerticle ? 43 : 50))/basicTileValue;

		Path.dimensions = new Vector2(
			isVerticle ? 66 : size,
			isVerticle ? size : 66
			);
		pathImg.dimensions = new Vector2(
			isVerticle ? 66 : size - 120,
			isVerticle ? size - 120 : 72
			);
		Border1.dimensions = new Vector2(size2, 8);
		Border2.dimensions = new Vector2(size2, 8);
		if(BottomBorder != null) {
			// In the same example this gives 110 + 5 = 115 when vertical and 105 when horizontal;
			// the bottom border is optional.
			float size3 = ((difference*55)/basicTileValue) + (isVerticle ? 5 : -5);
			BottomBorder.dimensions = new Vector2(isVerticle ? 20: size3, isVerticle ? size3 : 20);
		}

		// Offset from a block's centre to its edge, 0.56 world units at scale 1.
		float xAdjust = 0.56f * scale;

		// Horizontal: only x moves, to xAdjust inside each block.
		if(isVerticle == false) {
			corner_topLeft.transform.position = new Vector3(BlockLeft._Block.transform.position.x + xAdjust, corner_topLeft.transform.position.y, corner_topLeft.transform.position.z);
			corner_bottomLeft.transform.position = new Vector3(BlockLeft._Block.transform.position.x + xAdjust, corner_bottomLeft.transform.position.y, corner_bottomLeft.transform.position.z);
			corner_topRight.transform.position = new Vector3(BlockRight._Block.transform.position.x - xAdjust, corner_topRight.transform.position.y, corner_topRight.transform.position.z);
			corner_bottomRight.transform.position = new Vector3(BlockRight._Block.transform.position.x - xAdjust, corner_bottomRight.transform.position.y, corner_bottomRight.transform.position.z);
		}
		// Vertical: only y moves; the top corners go xAdjust below BlockRight and the bottom ones
		// xAdjust above BlockLeft, so BlockRight is the upper block.
		if(isVerticle == true) {
			corner_topLeft.transform.position = new Vector3(corner_topLeft.transform.position.x, BlockRight._Block.transform.position.y - xAdjust, corner_topLeft.transform.position.z);
			corner_bottomRight.transform.position = new Vector3(corner_bottomRight.transform.position.x, BlockLeft._Block.transform.position.y + xAdjust, corner_bottomRight.transform.position.z);
			corner_bottomLeft.transform.position = new Vector3(corner_bottomLeft.transform.position.x, BlockLeft._Block.transform.position.y + xAdjust, corner_bottomLeft.transform.position.z);
			corner_topRight.transform.position = new Vector3(corner_topRight.transform.position.x, BlockRight._Block.transform.position.y - xAdjust, corner_topRight.transform.position.z);

		}
	}

	/// <summary>
	/// Waits delay scaled seconds and starts the flash. Then, 0.4 scaled seconds later, as the
	/// flash fades back out, it hides the path and moves pathImg to local z -0.3; it runs only
	/// through StartCoroutine.
	/// </summary>
	public IEnumerator DisablePath(float delay) {
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delay);
		StartAnimation();
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * .4f);

		Path.gameObject.SetActive(false);
		pathImg.transform.localPosition = new Vector3(pathImg.transform.localPosition.x, pathImg.transform.localPosition.y, -0.3f);
	}
	void OnEnable() {

		// Unsubscribed in OnDisable, so only enabled paths react to this static event.
		GameProcess.UpdateGoalPath += GameProcess_UpdateGoalPath;
	}

	void GameProcess_UpdateGoalPath() {
		SetPathValuesWithAdjacentBlocks();
	}

	void OnDisable() {

		GameProcess.UpdateGoalPath -= GameProcess_UpdateGoalPath;
	}


	/// <summary>
	/// For each of the four neighbours beside the end blocks, a missing neighbour or one of
	/// _BlockType 0 or 1 lengthens the matching border and hides the matching corner; other types
	/// change nothing. Growth is 20 units per match horizontally and 25 vertically, added on top of
	/// the current width, so a border gains up to 40 or 50 per call.
	/// </summary>
	public void SetPathValuesWithAdjacentBlocks() {

		if(isVerticle == false) {
			// Up neighbours feed Border1 and the top corners, down neighbours feed Border2 and the
			// bottom corners.
			if(BlockLeft._UpAdjacentBlock != null && BlockLeft._UpAdjacentBlock._Block != null) {
				if(BlockLeft._UpAdjacentBlock._BlockType == 0 || BlockLeft._UpAdjacentBlock._BlockType == 1) {
					this.Border1.dimensions = new Vector2(Border1.dimensions.x + 20, 8);
                    DeactivateCornerObj(corner_topLeft);
                }
			} else {
				this.Border1.dimensions = new Vector2(Border1.dimensions.x + 20, 8);
				corner_topLeft.gameObject.SetActive(false);
                DeactivateCornerObj(corner_topLeft);
            }
			if(BlockLeft._DownAdjacentBlock != null && BlockLeft._DownAdjacentBlock._Block != null) {
				if(BlockLeft._DownAdjacentBlock._BlockType == 0 || BlockLeft._DownAdjacentBlock._BlockType == 1) {
					this.Border2.dimensions = new Vector2(Border2.dimensions.x + 20, 8);
                    DeactivateCornerObj(corner_bottomLeft);
				}
			} else {
				this.Border2.dimensions = new Vector2(Border2.dimensions.x + 20, 8);
                DeactivateCornerObj(corner_bottomLeft);
            }

			if(BlockRight._UpAdjacentBlock != null && BlockRight._UpAdjacentBlock._Block != null) {
				if(BlockRight._UpAdjacentBlock._BlockType == 0 || BlockRight._UpAdjacentBlock._BlockType == 1) {
					this.Border1.dimensions = new Vector2(Border1.dimensions.x + 20, 8);
                    DeactivateCornerObj(corner_topRight);
				}
			} else {
				this.Border1.dimensions = new Vector2(Border1.dimensions.x + 20, 8);
                DeactivateCornerObj(corner_topRight);
            }
			if(BlockRight._DownAdjacentBlock != null && BlockRight._DownAdjacentBlock._Block != null) {
				if(BlockRight._DownAdjacentBlock._BlockType == 0 || BlockRight._DownAdjacentBlock._BlockType == 1) {
					this.Border2.dimensions = new Vector2(Border2.dimensions.x + 20, 8);
                    DeactivateCornerObj(corner_bottomRight);
				}
			} else {
				this.Border2.dimensions = new Vector2(Border2.dimensions.x + 20, 8);
                DeactivateCornerObj(corner_bottomRight);
            }
		} else {

			int adjust = 25;

			// Right-side neighbours feed Border1 and left-side ones feed Border2; BlockLeft's
			// neighbours map to the bottom corners and BlockRight's to the top ones.
			if(BlockLeft._RightAdjacentBlock != null && BlockLeft._RightAdjacentBlock._Block != null) {
				if(BlockLeft._RightAdjacentBlock._BlockType == 0 || BlockLeft._RightAdjacentBlock._BlockType == 1) {
					this.Border1.dimensions = new Vector2(Border1.dimensions.x + adjust, 8);
                    DeactivateCornerObj(corner_bottomRight);
                }
			} else {
				this.Border1.dimensions = new Vector2(Border1.dimensions.x + adjust, 8);

                DeactivateCornerObj(corner_bottomRight);
            }
			if(BlockLeft._LeftAdjacentBlock != null && BlockLeft._LeftAdjacentBlock._Block != null) {
				if(BlockLeft._LeftAdjacentBlock._BlockType == 0 || BlockLeft._LeftAdjacentBlock._BlockType == 1) {
					this.Border2.dimensions = new Vector2(Border2.dimensions.x + adjust, 8);
                    DeactivateCornerObj(corner_bottomLeft);
				}
			} else {
				this.Border2.dimensions = new Vector2(Border2.dimensions.x + adjust, 8);
                DeactivateCornerObj(corner_bottomLeft);
            }

            //right
            if (BlockRight._RightAdjacentBlock != null && BlockRight._RightAdjacentBlock._Block != null) {
				if(BlockRight._RightAdjacentBlock._BlockType == 0 || BlockRight._RightAdjacentBlock._BlockType == 1) {
					this.Border1.dimensions = new Vector2(Border1.dimensions.x + adjust, 8);
                    DeactivateCornerObj(corner_topRight);
				}
			} else {
				this.Border1.dimensions = new Vector2(Border1.dimensions.x + adjust, 8);
                DeactivateCornerObj(corner_topRight);
            }
			if(BlockRight._LeftAdjacentBlock != null && BlockRight._LeftAdjacentBlock._Block != null) {
				if(BlockRight._LeftAdjacentBlock._BlockType == 0 || BlockRight._LeftAdjacentBlock._BlockType == 1) {
					this.Border2.dimensions = new Vector2(Border2.dimensions.x + adjust, 8);
                    DeactivateCornerObj(corner_topLeft);
                }
			} else {
				this.Border2.dimensions = new Vector2(Border2.dimensions.x + adjust, 8);
                DeactivateCornerObj(corner_topLeft);
            }
		}
    }

    /// <summary>
    /// Hides a corner but keeps its first child visible. The child is activated, aligned to the
    /// corner on x when LastBoardDirection is Horizontal or Horizontal_backward and on y otherwise,
    /// then reparented here with its world position kept, so disabling the corner leaves it shown.
    /// A later call on the same corner handles its next child, if any.
    /// </summary>
    public void DeactivateCornerObj(Transform CornerObj) {
        if (CornerObj.childCount > 0) {
            CornerObj.GetChild(0).gameObject.SetActive(true);
            if (LastBoardDirection == LevelReader.GoalPathDirectionDetais.Horizontal_backward || LastBoardDirection == LevelReader.GoalPathDirectionDetais.Horizontal) {
                CornerObj.GetChild(0).position = new Vector3(CornerObj.transform.position.x, CornerObj.GetChild(0).position.y, CornerObj.GetChild(0).position.z);
            }
            else {
                CornerObj.GetChild(0).position = new Vector3(CornerObj.GetChild(0).position.x, CornerObj.position.y, CornerObj.GetChild(0).position.z);
            }
            CornerObj.GetChild(0).SetParent(this.transform);
        }
        CornerObj.gameObject.SetActive(false);
    }
}
