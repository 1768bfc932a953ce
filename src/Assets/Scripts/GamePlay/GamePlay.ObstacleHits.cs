/*
 * Handles how individual board blocks react when obstacles on them are hit or collected: a
 * gummy-rabbit pickup that flies to its objective icon, restoring a stored block type, stepping a
 * six-stage covering through its sprites, clearing web/jelly layers, and breaking walnut and
 * boss-box coverings. Shared counters such as OneLayer, WallNutFull and WoodenTopCount limit how
 * often each break sound plays. Flying pickups are tweened toward an objective icon, and iTween
 * calls back into this class by method name when a tween ends. All delays and durations are scaled
 * by TimeDecreaseFactor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Firebase.Analytics;

public partial class GamePlay : MonoBehaviour {

    /// <summary>
    /// Only acts while the objective container has the "img-gameobjective-53" entry and the game is
    /// not complete. The quest count only advances when the current level is the last unlocked one.
    /// </summary>
    void CollectGummyRabbit(BlockManager block) {
        if (ObjectiveRootContainer.Find("img-gameobjective-53") != null && !gameComplete) {
            if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
                UserProfile.instance.questDetails_completed_count(1);
            }
            StartCoroutine(PlayClip(GamePlaySounds.instance.JellyLayerSound, 0f));
            Transform ChestColecttrail = ParticleSpawner.ParticlePool.Spawn("donute_dots");

            // The trail is placed 1.1 units in front of the block on z so it draws over it.
            ChestColecttrail.position = new Vector3(block._Block.position.x, block._Block.position.y, block._Block.position.z - 1.1f);
            
            GameObject candySmall = (GameObject)Instantiate(GamePlayUI.instance.PrefabparachuteCollect);
            candySmall.transform.position = new Vector3(block._Block.position.x, block._Block.position.y, candySmall.transform.position.z);
            
            Transform orderObj = ObjectiveRootContainer.Find("img-gameobjective-53").Find("img-objective");
            
            // The flight path has two points, both at z -5. It starts 0.5 left and 0.3 below the
            // spawn point and ends 0.3 above the objective icon.
            Vector3 target20 = new Vector3(candySmall.transform.position.x - .5f, candySmall.transform.position.y - .3f, -5);
            Vector3 target21 = new Vector3(orderObj.position.x, orderObj.position.y + .3f, -5);
            
            // In LandscapeLeft the first waypoint is moved to 1 unit straight above the spawn
            // point.
            if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
                target20 = new Vector3(candySmall.transform.position.x, candySmall.transform.position.y + 1f, -5);;
            }
            // After incrementing, the collect-up sound only plays while the counter is below 1.
            // Later pickups stay silent until the counter is reset.
            if (ParachuteCollectSound < 1) {
                ParachuteCollectSound++;
                StartCoroutine(PlayClip(GamePlaySounds.instance.GumBallCollectUp, .5f));
            }
            StartCoroutine(onTrail_target_splash(orderObj, 1.5f));
            
            // The move starts after 0.5 × TimeDecreaseFactor and lasts 1 × TimeDecreaseFactor.
            // When it ends, iTween calls destroyCollectParachute by name on this gameObject, so
            // renaming that method stops the score from being added.
            iTween.MoveTo(candySmall, iTween.Hash("path", new Vector3[] { target20, target21}, "time", TimeDecreaseFactor * 1f, "delay", TimeDecreaseFactor * .5f, "easeType", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "destroyCollectParachute", "oncompleteparams", new collectCandyComplete(candySmall, orderObj)));
            // The pickup grows to 1.3 scale while it flies, then ScaleDownCandy is called by name
            // with the same object.
            iTween.ScaleTo(candySmall, iTween.Hash("x", 1.3f, "y", 1.3f, "time", TimeDecreaseFactor * .7f, "delay", TimeDecreaseFactor * .5f, "oncompletetarget", this.gameObject, "oncomplete", "ScaleDownCandy", "oncompleteparams", candySmall));
        }
    }
    /// <summary>
    /// Runs as the move tween's completion callback. It awards 1500 points and then destroys the
    /// flying pickup.
    /// </summary>
    void destroyCollectParachute(collectCandyComplete ccc) {
        AddScore(1500, default(Vector3), "-1", 0);
        Destroy(ccc.candySmall);
    }

    /// <summary>
    /// Restores the block type from the text of a child TextMesh named "FormerBlockType". int.Parse
    /// throws if that text is not an integer. Because the child is destroyed afterwards, a second
    /// call falls through to 46.
    /// </summary>
    void SetBlockType(BlockManager Block) {
        if (Block._Block.Find("FormerBlockType") != null) {
            Block._BlockType = int.Parse(Block._Block.Find("FormerBlockType").GetComponent<TextMesh>().text);
            Destroy(Block._Block.Find("FormerBlockType").gameObject);
        }
        else {
            Block._BlockType = 46;
        }
    }

    /// <summary>
    /// hitCount selects the stage: hits 1–5 swap BalloonTopN for BalloonTopN+1, and hit 6 removes
    /// the covering. The block is added to sixLayerDowngraded on every call.
    /// </summary>
    void sixLayerHitAnim(BlockManager b, int hitCount) {
        Transform sixLayerObj = b._BlockOuterSprite.transform.Find("sixLayerObj");
        Transform sixLayerTopBiscuit = null;

        sixLayerDowngraded.Add(b);

        // The first two hits only swap sprites; they spawn no particle and play no sound.
        if (hitCount == 1) {
            sixLayerObj.Find("BalloonTop1").gameObject.SetActive(false);
            sixLayerObj.Find("BalloonTop2").gameObject.SetActive(true);
        }
        else if (hitCount == 2) {
            sixLayerObj.Find("BalloonTop2").gameObject.SetActive(false);
            sixLayerObj.Find("BalloonTop3").gameObject.SetActive(true);
        }
        else if (hitCount == 3) {
            // OneLayer is shared with the hit-6 branch. After incrementing, the sound plays only
            // while the count is below 3, so at most two OneLayer increments are audible.
            OneLayer++;
            sixLayerObj.Find("BalloonTop3").gameObject.SetActive(false);
            sixLayerObj.Find("BalloonTop4").gameObject.SetActive(true);
            sixLayerTopBiscuit = ParticleSpawner.ParticlePool.Spawn("sixLayer_top_biscuit_sprite");
            if (OneLayer < 3) {
                StartCoroutine(PlayClip(GamePlaySounds.instance.oneLayerSound));
            }
        }
        else if (hitCount == 4) {
            ThreeLayer++;
            sixLayerObj.Find("BalloonTop4").gameObject.SetActive(false);
            sixLayerObj.Find("BalloonTop5").gameObject.SetActive(true);
            sixLayerTopBiscuit = ParticleSpawner.ParticlePool.Spawn("sixLayer_marsh_mallow_ sprite");
            if (ThreeLayer < 3) {
                StartCoroutine(PlayClip(GamePlaySounds.instance.threeLayerSound));
            }
        }
        else if (hitCount == 5) {
            TwoLayer++;
            sixLayerObj.Find("BalloonTop5").gameObject.SetActive(false);
            sixLayerObj.Find("BalloonTop6").gameObject.SetActive(true);
            sixLayerTopBiscuit = ParticleSpawner.ParticlePool.Spawn("sixLayer_kitkat_sprite");
            // TwoLayer allows only one audible increment, because it must still be below 2 after
            // incrementing.
            if (TwoLayer < 2) {
                StartCoroutine(PlayClip(GamePlaySounds.instance.TwoLayerSound));
            }
        }
        else if (hitCount == 6) {
            OneLayer++;
            // The outer sprite is hidden but its renderer is re-enabled, and the candy underneath
            // is revealed. The stage object is then destroyed.
            b._BlockOuterSprite.gameObject.SetActive(false);
            b._BlockOuterSprite.GetComponent<Renderer>().enabled = true;
            if (b._Candy != null) {
                b._Candy.SetActive(true);
            }
            Destroy(sixLayerObj.gameObject);
            
            sixLayerTopBiscuit = ParticleSpawner.ParticlePool.Spawn("sixLayer_down_biscuit_sprite");
            if (OneLayer < 3) {
                StartCoroutine(PlayClip(GamePlaySounds.instance.oneLayerSound));
            }
        }

        // A hitCount outside 1–6 spawns nothing, so positioning is skipped. The particle is placed
        // 1.9 units in front of the block.
        if (sixLayerTopBiscuit != null)
            sixLayerTopBiscuit.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 1.9f);
    }

    /// <summary>
    /// While helpMatchOnfireStage is 0, layer 2 and every other layer value pick different sounds,
    /// splashes and trail prefabs. Otherwise only the jelly text is refreshed.
    /// </summary>
    void SpiderWebDestroy(BlockManager b, int layer) {
        Transform webTop = null;
        if (helpMatchOnfireStage == 0) {
            if (layer == 2) {

                // The flag lets the layer-2 sound play once, for as long as the flag stays set.
                if (!webBlastLowDone) {
                    webBlastLowDone = true;
                    StartCoroutine(PlayClip(GamePlaySounds.instance.JellyLayer2Sound, 0f));
                }
                    // The layer number picks the trail prefab, "Jelly_trail_2" here and
                    // "Jelly_trail_1" below.
                    StartCoroutine(CollectJelly(b, 2));
                webTop = ParticleSpawner.ParticlePool.Spawn("jelly_cream_splash");
                webTop.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 5.2f);
            } else {
                if (!webBlastHighDone) {
                    webBlastHighDone = true;
                    StartCoroutine(PlayClip(GamePlaySounds.instance.JellyLayerSound, 0f));
                }
                    StartCoroutine(CollectJelly(b, 1));
                webTop = ParticleSpawner.ParticlePool.Spawn("jelly_layer");
                webTop.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 5.2f);
            }
        }else{
             updateJellyTxt();
        }
    }

    /// <summary>
    /// Does nothing when there is no "ObjJelly" objective. The spawned trail is renamed, parented
    /// to this object, scaled into position by aspectDiff and moved to layer 9.
    /// </summary>
    IEnumerator CollectJelly(BlockManager b, int layer) {
        if (ObjectiveRootContainer.Find("ObjJelly") != null) {
            Transform ordObj = ObjectiveRootContainer.Find("ObjJelly").Find("img-objective");
            GameObject candySmall = ParticleSpawner.ParticlePool.Spawn("Jelly_trail_" + layer).gameObject;
            candySmall.name = "Jelly_trail";
            candySmall.transform.SetParent(transform);
            candySmall.transform.position = new Vector3(b._Block.position.x * aspectDiff, b._Block.position.y * aspectDiff, -.05f);
            
            candySmall.SetLayerRecursively(9);

            // Waits 0.25 × TimeDecreaseFactor before the trail starts flying.
            yield return new WaitForSeconds(TimeDecreaseFactor * .25f);

            Vector3 target20 = new Vector3(ordObj.transform.position.x, ordObj.transform.position.y, -5);
            candySmall.AddComponent<SlerpTest61>();
            candySmall.GetComponent<SlerpTest61>().delay = CandyCollectDelay;
            // SlerpTest61 flies the trail to the icon position at z -5. It receives the trail, the
            // icon and the block bundled in a collectCandyComplete.
            candySmall.GetComponent<SlerpTest61>().startAnimation(candySmall.transform.position, target20, new collectCandyComplete(candySmall, ordObj, b));
            
            StartCoroutine(onTrail_target_splash(ordObj, 0.5f));

            // The jelly text is updated 0.6 × TimeDecreaseFactor after launch, so the count
            // changes roughly as the trail arrives.
            yield return new WaitForSeconds(TimeDecreaseFactor * .6f);
            updateJellyTxt();
        }
    }

    IEnumerator WallNutDestroyCall(BlockManager b, bool full) {
        Transform wallnutDestroy = null;
        // Even with a zero duration this yield suspends the coroutine, so the changes below happen
        // after the caller has moved on.
        yield return new WaitForSeconds(TimeDecreaseFactor * 0f);
        b._BlockOuterSprite.transform.localEulerAngles = new Vector3(0, 0, 0);
        // A full break hides the covering and reveals the candy. A half break swaps the sprite to
        // "SingleStoneBlock" and punches its scale.
        if (full) {
            if (b._Candy != null)
                b._Candy.SetActive(true);
            WallNutFull++;
            b._BlockOuterSprite.gameObject.SetActive(false);
            // After incrementing, the sound plays only while WallNutFull is below 4, so at most
            // three full breaks are audible.
            if (WallNutFull < 4) {
                StartCoroutine(PlayClip(GamePlaySounds.instance.wallnutBreakHalf));
            }
            wallnutDestroy = ParticleSpawner.ParticlePool.Spawn("donute_dots");
        }
        else {
            WallNutHalf++;
            b._BlockOuterSprite.spriteId = b._BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
            iTween.PunchScale(b._BlockOuterSprite.gameObject, iTween.Hash("x", 0.35f, "y", 0.35f, "delay", TimeDecreaseFactor * .5f, "time", TimeDecreaseFactor * .5f, "isLocal", true));
            if (WallNutHalf < 4) {
                StartCoroutine(PlayClip(GamePlaySounds.instance.wallnutBreakFull));
            }
            // The half-break splash is spawned 0.1 × TimeDecreaseFactor later than the full-break
            // one.
            yield return new WaitForSeconds(TimeDecreaseFactor * .1f);
            wallnutDestroy = ParticleSpawner.ParticlePool.Spawn("jelly_buscuit_splash");
        }
        // The particle is placed 0.9 units in front of the block.
        if (wallnutDestroy != null)
            wallnutDestroy.transform.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - .9f);
    }

    /// <summary>
    /// Same full/half structure as the walnut break, but it runs immediately rather than as a
    /// coroutine. The half state switches to the "boss_box_1" sprite.
    /// </summary>
    void BossBoxDestroyCall(BlockManager b, bool full) {
        Transform woodenDestroy = null;
        b._BlockOuterSprite.transform.localEulerAngles = new Vector3(0, 0, 0);
        if (full) {
            if (b._Candy != null)
                b._Candy.SetActive(true);
            WoodenTopCount++;
            b._BlockOuterSprite.gameObject.SetActive(false);
            // After incrementing, the full-break sound plays only while WoodenTopCount is below 2,
            // so it is heard once.
            if (WoodenTopCount < 2) {
                StartCoroutine(PlayClip(GamePlaySounds.instance.WoodenBreak));
            }
            woodenDestroy = ParticleSpawner.ParticlePool.Spawn("box");
        }
        else {
            b._BlockOuterSprite.spriteId = b._BlockOuterSprite.GetSpriteIdByName("boss_box_1");
            iTween.PunchScale(b._BlockOuterSprite.gameObject, iTween.Hash("x", 0.35f, "y", 0.35f, "delay", TimeDecreaseFactor * .5f, "time", TimeDecreaseFactor * .5f, "isLocal", true));
            if (WoodenBreakCount < 2) {
                StartCoroutine(PlayClip(GamePlaySounds.instance.WoodenTop));
            }
            woodenDestroy = ParticleSpawner.ParticlePool.Spawn("box_top");
        }
        if (woodenDestroy != null)
            woodenDestroy.transform.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - .9f);
    }
}
