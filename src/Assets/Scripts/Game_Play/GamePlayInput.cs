/*
 * Turns touch and mouse gestures on the board into an ordered chain of blocks, then passes a
 * finished chain to the match, swap, power or single-block trigger routines of GamePlay and
 * GameProcess. OnTouchDownEvent raycasts for the first block, dims candies that cannot join it and
 * seeds InLine. OnDraggingEvent linecasts from the chain's last block toward the pointer, either
 * appending a neighbour or trimming back. OnTouchUpEvent restores the board's look and then
 * dispatches a power coroutine, triggers a tapped block or runs destroyInLineCandy. The chain, the
 * two-colour state, the hint objects and the link objects live in fields that these handlers
 * share, and the handlers reset them through ClearInLine and StripeRemoveAll when a chain is
 * finished or dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin;
using LannoLin.Controllers;
using DG.Tweening;

/// <summary>
/// The gesture handlers are private and are reached only through the IT_Gesture events subscribed
/// in OnEnable. Besides them, the public entry points are resetInputData, InvokeDeleteAnimatorEvent
/// and the dragging flag.
/// </summary>
public class GamePlayInput : MonoBehaviour
{
	/// <summary>
	/// Ray origins for touch-down and touch-up picking come from this camera, while world pointer
	/// positions come from Camera.main. OnEnable fills it from Camera.main only when it is unset.
	/// </summary>
	private Camera boardCam;
	/// <summary>
	/// Set by the first Awake to run. Any later copy destroys its own GameObject, so this always
	/// points at the first instance that woke.
	/// </summary>
	public static GamePlayInput instance;
	/// <summary>
	/// The object whose collider the touch-down linecast hit first, or null when the press landed
	/// on nothing.
	/// </summary>
	private GameObject SwipeStartObject;
	/// <summary>
	/// Set on touch down only when a chain was started or a power or empty-block action is allowed.
	/// Touch up does its move handling only while this is true and clears it first, so one press
	/// yields at most one move.
	/// </summary>
	private bool doCheckMove = false;
	
	/// <summary>
	/// Rainbow, the four stripe particles and the PowerIndicate entries are indicator objects that
	/// powerIndicateFunction shows or hides at the position of the block before last.
	/// </summary>
	public Transform Rainbow;
	public Transform stripeParticle;
	public Transform stripeParticle1;
	public Transform stripeParticle2;
	public Transform stripeParticle37;
	public Transform stripeParticle38;
	/// <summary>
	/// Parent of every hint object. Each hint is named "hint_parent_" plus its block's name, and
	/// DestroyHintParticle finds hints by that name among this container's children.
	/// </summary>
	public Transform ParticleContainer;
	/// <summary>
	/// Counter label placed over the chain's first block. Its child "noText" holds the TextMesh
	/// that shows InLine.Count.
	/// </summary>
	public Transform CandySelectText;
	/// <summary>
	/// Cached in OnEnable from CandySelectText's "noText" child. ClearInLine and touch up reset its
	/// text to "0".
	/// </summary>
	private TextMesh selectText;
	/// <summary>
	/// Link objects between consecutive chain blocks, in the order they were made. OnStripeRemove
	/// pops the newest one, which matches trimming the chain from its end.
	/// </summary>
	List<Transform> candyStripesBlocks = new List<Transform>();
	/// <summary>
	/// Offset added to indicator and link positions. It starts at zero and this class never
	/// reassigns it, so those positions come straight from the block.
	/// </summary>
	Vector3 candyInAirValue = new Vector3(0, 0, 0);
	/// <summary>
	/// Indexed by the candy number minus one. For example, candy number "3" shows PowerIndicate[2]
	/// once the chain reaches NoOfMatchBomb.
	/// </summary>
	public List<Transform> PowerIndicate = new List<Transform>();

	/// <summary>
	/// In quest mode this holds whether the block under the pointer lies inside
	/// GamePlay.TakeBoundry's rows. Outside quest mode it is always true, so every row may be used.
	/// </summary>
	private bool CheckingForCage = false;
	/// <summary>
	/// Set by a touch down that passes the pause and input checks, and cleared at the end of every
	/// touch up. Drag events are ignored while it is false.
	/// </summary>
	private bool CanDragOnBoard = false;
	/// <summary>
	/// Set by drag events that pass the input, pause and power checks. Touch up reads it to tell a
	/// release after dragging from a tap, and may clear it first when the pointer barely moved.
	/// </summary>
	public bool dragging;
	/// <summary>
	/// The chain in selection order. Index 0 is the starting block and the last entry is the block
	/// that the next linecast starts from.
	/// </summary>
	List<BlockManager> InLine = new List<BlockManager>();
	/// <summary>
	/// Neighbours of the block added most recently. Only their coin and gumball animators are
	/// triggered; nothing else reads the list.
	/// </summary>
	List<BlockManager> InLineAnim = new List<BlockManager>();
	private Vector2 touchDownPos = Vector2.zero;
	/// <summary>
	/// Alpha given to candies that cannot join the current chain. Touch up restores alpha 1 on
	/// every candy unless a swap is pending.
	/// </summary>
	private float CandyAlpha = 0.2f;
	
	/// <summary>
	/// The ';'-separated parts of the name of the first tag "34" candy joined into a chain of two
	/// or more. Touch up counts how many chain candies match part 0 and part 1, and when both
	/// counts exceed one, destruction is allowed.
	/// </summary>
	List<string> ForTwoColorCandyName1 = new List<string>();
	/// <summary>
	/// The part of a tag "34" name that differs from the chain end's 7-character name prefix. While
	/// it is set, any candy whose name is contained in it passes the drag rule, so the chain may
	/// continue in that second kind.
	/// </summary>
	string TwoColorblockInLine = null;
	/// <summary>
	/// Number of tag "34" blocks taken in while TwoColorblockInLine was set. Trimming decrements
	/// it, with a floor of 0, and at 0 the second kind is dimmed again and TwoColorblockInLine is
	/// cleared.
	/// </summary>
	int TwoColorblockInLineCnt = 0;
	/// <summary>
	/// Tags that count as special when deciding whether a released one-block chain restarts the
	/// match hint. This list includes "3" and the next list does not.
	/// </summary>
	List<string> powercandyTagList = new List<string>() { "1", "2", "3", "37", "38" };
	/// <summary>
	/// Tags used to choose the paired hint animations when the second block is added. Tag "3" is
	/// handled separately through onBomb_hint_Anim.
	/// </summary>
	List<string> powerCandyTagList = new List<string>() { "1", "2", "37", "38" };
	/// <summary>
	/// If the newest block's candy has one of these tags, powerIndicateFunction is called with its
	/// default "0" and every indicator is hidden.
	/// </summary>
	List<string> CandyNoPowerGenerate = new List<string>() { "12", "33", "31", "34", "21", "39", "36", "45" };
	/// <summary>
	/// Block types 91, 92 and 93 suppress the hint animations. For candy tags other than "0" they
	/// also suppress power indicators.
	/// </summary>
	List<int> BlockNoPowerGenerate = new List<int>() { 91, 92, 93 };
	
	/// <summary>
	/// Scratch position shared by the indicator branches in powerIndicateFunction. Its z is forced
	/// to -3.
	/// </summary>
	Vector3 positionToSetParticle = Vector3.zero;
	/// <summary>
	/// When the block before last carries one of these tags, powerIndicateFunction hides all
	/// indicators. Several drag-rule clauses also require one of these tags on the new or the first
	/// block.
	/// </summary>
	List<string> NoPowerIndicate = new List<string> { "1", "2", "3", "4", "37", "38" };

	/// <summary>
	/// The most recent chain candy whose tag is not "39", or null when the chain began on a tag
	/// "39" candy. The tag "39" drag clause accepts a candy when this is null or when it shares
	/// this candy's name.
	/// </summary>
	GameObject spreadPlus = null;
	/// <summary>
	/// Raised by InvokeDeleteAnimatorEvent. The handlers are static, so they outlive instances and
	/// must unsubscribe themselves.
	/// </summary>
	public static event System.Action DeleteAnimatorsFromblocks;
	
	/// <summary>
	/// Keeps the first instance. Destroy only takes effect at the end of the frame, so the
	/// duplicate still returns here to skip any further setup.
	/// </summary>
	public void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}
	}

	/// <summary>
	/// Runs each time the component is enabled. It resets dragging, caches the counter label,
	/// forces its sortingOrder to 3, and subscribes the handlers that OnDisable removes, so enable
	/// and disable must stay paired or the handlers fire twice.
	/// </summary>
	void OnEnable()
	{
		dragging = false;
		if(boardCam == null)
		{
			boardCam = Camera.main;
		}

		selectText = CandySelectText.Find("noText").GetComponent<TextMesh>();
		CandySelectText.Find("noText").GetComponent<MeshRenderer>().sortingOrder = 3;
		// Touch and left-mouse events share the same handlers, so desktop input and touch input
		// follow identical paths.
		IT_Gesture.onTouchDownE += OnTouchDownEvent;
		IT_Gesture.onMouse1DownE += OnTouchDownEvent;
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
		IT_Gesture.onDraggingE += OnDraggingEvent;
	}

	void OnDisable()
	{
		IT_Gesture.onTouchDownE -= OnTouchDownEvent;
		IT_Gesture.onMouse1DownE -= OnTouchDownEvent;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		IT_Gesture.onDraggingE -= OnDraggingEvent;
		
	}

	/// <summary>
	/// Empties the chain, the neighbour list and the link list. The link objects themselves are not
	/// destroyed here; StripeRemoveAll does that.
	/// </summary>
	public void resetInputData()
	{
		ClearInLine ();
		InLineAnim.Clear ();
		candyStripesBlocks.Clear ();
	}
	
	/// <summary>
	/// Valid means non-null with HigherBoundry &lt;= _RowID &lt; LowerBoundry. For example, with
	/// HigherBoundry 2 and LowerBoundry 9, rows 2 through 8 pass and row 9 fails.
	/// </summary>
	bool CheckingIsItValidBlock(BlockManager Block)
	{
		if(Block != null && Block._RowID < GamePlay.instance.TakeBoundry.LowerBoundry && Block._RowID >= GamePlay.instance.TakeBoundry.HigherBoundry)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Starts a chain only when the game is not paused and no chain exists yet. OnDraggingEvent
	/// also calls it while the chain is empty, so a drag that begins off a candy can start a chain
	/// once the linecast reaches one.
	/// </summary>
	void OnTouchDownEvent(Vector2 pos)
	{

		// When paused or with a chain already open, a press instead skips a running, unfinished
		// sugar-crush sequence.
		if(!GamePlayUI.instance.isGamePaused && InLine.Count == 0)
		{
			if(InputController.canInput)
			{
				touchDownPos = pos;
				CanDragOnBoard = true;
				// Outside help and power modes, every usable block's collider is re-enabled so the
				// pick below can hit any block. OnDraggingEvent later turns the last chain block's
				// collider off.
				if(!GamePlayUI.instance.isHelpOnScreen && !GamePlayUI.instance.isPowerInUse){
                    GamePlay.instance.totalUsebleBlockList.ForEach(delegate(BlockManager l) {
                        if (l != null && l._Block != null && l._Block.GetComponent<PolygonCollider2D>() != null)
						    l._Block.GetComponent<PolygonCollider2D>().enabled = true;
					});
				}
				
				// The linecast runs from the camera ray origin to the pointer's world point at z
				// 0, so it returns the first collider between the camera and the board.
				Ray ray = boardCam.ScreenPointToRay(Input.mousePosition);
				Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				mousePos.z = 0;

				RaycastHit2D hit = Physics2D.Linecast(ray.origin, mousePos);
                SwipeStartObject = (hit.collider != null) ? hit.transform.gameObject : null;
				
				if(SwipeStartObject != null)
				{
					// Maps the hit object back to its BlockManager. The result may be null, which
					// the checks below handle.
					BlockManager tempBlock = GameProcess.instance.GetBlockByIndex(SwipeStartObject); 
					if(LevelReader.instance.CheckQuestMode)
		 			{
						CheckingForCage = CheckingIsItValidBlock(tempBlock);
					}
					else
					{
						CheckingForCage = true;
					}

					if(tempBlock != null && (tempBlock._Candy != null && CheckingForCage))
					{
						// A chain can start only on block types 42 through 51 whose candy tag is
						// not one of the listed excluded tags. Other cases fall through to the
						// power and empty-block checks.
						if( tempBlock._BlockType > 41 && tempBlock._BlockType < 52 && 
							tempBlock._Candy.tag != "13" && tempBlock._Candy.tag != "15" && tempBlock._Candy.tag != "36" && tempBlock._Candy.tag != "40" && tempBlock._Candy.tag != "16" && tempBlock._Candy.tag != "8" && tempBlock._Candy.tag != "34" && tempBlock._Candy.tag != "33" && tempBlock._Candy.tag != "32")
						{
							// Stops the idle match hint while a chain is being built. Touch up may
							// start it again.
							MatchIndicator.instance.StopHint();

							// Tag "4" candies skip the brief 1.1x scale pulse that other starting
							// candies get.
							if (tempBlock._Candy.tag != "4") {
									
								iTween.ScaleBy(tempBlock._Candy, iTween.Hash("x", 1.1f, "y", 1.1f, "EaseType", "linear", "loopType", iTween.LoopType.none, "time", GamePlay.TimeDecreaseFactor * 0.2f));
							}
							// Dimming is skipped while a swap is pending or a power is in use.
							// Otherwise each candy that cannot join this chain is faded to
							// CandyAlpha.
							if(!GameProcess.instance.swapOnce && !GamePlayUI.instance.isPowerInUse)
							{
								foreach(BlockManager tempSelectedBlock in GamePlay.instance.totalUsebleBlockList)
								{
                                    if (tempSelectedBlock._Candy != null)
                                    {
                                        // The empty branch leaves a candy at full alpha. That
                                        // happens when its name equals the starting candy's name,
                                        // when either name is longer than 8 characters, or when
                                        // both tags are among 1, 2, 3, 4, 37 and 38.
                                        if (tempBlock._Candy.name == tempSelectedBlock._Candy.name || tempSelectedBlock._Candy.name.Length > 8 || tempBlock._Candy.name.Length > 8 ||
                                        ((tempBlock._Candy.tag == "1" || tempBlock._Candy.tag == "2" || tempBlock._Candy.tag == "3" || tempBlock._Candy.tag == "4" || tempBlock._Candy.tag == "37" || tempBlock._Candy.tag == "38") && (tempSelectedBlock._Candy.tag == "1" || tempSelectedBlock._Candy.tag == "2" || tempSelectedBlock._Candy.tag == "3" || tempSelectedBlock._Candy.tag == "4" || tempSelectedBlock._Candy.tag == "37" || tempSelectedBlock._Candy.tag == "38")))
                                        {
                                        }
                                        else if (tempSelectedBlock._Candy != null)
                                        {
                                                // Fades the main sprite. The lines below fade the
                                                // extra child renderers that some candy types carry,
                                                // since the tk2dSprite colour does not reach them.
                                                tempSelectedBlock._Candy.transform.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, CandyAlpha);

                                                // Some candies have a "soda idle" child whose first
                                                // child holds a SpriteRenderer, and that renderer
                                                // gets the same alpha.
                                                if (tempSelectedBlock._Candy.transform.Find("soda idle") && tempSelectedBlock._Candy.transform.Find("soda idle").GetChild(0).GetComponent<SpriteRenderer>() != null)
                                                    tempSelectedBlock._Candy.transform.Find("soda idle").GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, CandyAlpha);

                                                // For tags 1, 2, 3, 37 and 38, an active "soda idle"
                                                // with ParticleOpecityChange starts that component's
                                                // animation. Touch up stops it again.
                                                if (tempSelectedBlock._Candy.tag == "3" || tempSelectedBlock._Candy.tag == "1" || tempSelectedBlock._Candy.tag == "2" || tempSelectedBlock._Candy.tag == "37" || tempSelectedBlock._Candy.tag == "38")
                                                {
                                                    if (tempSelectedBlock._Candy.transform.Find("soda idle") != null && tempSelectedBlock._Candy.transform.Find("soda idle").gameObject.activeInHierarchy && tempSelectedBlock._Candy.transform.Find("soda idle").GetComponent<ParticleOpecityChange>() != null)
                                                        tempSelectedBlock._Candy.transform.Find("soda idle").GetComponent<ParticleOpecityChange>().StartAnimation();
                                                }


                                                // Tag "12" candies fade their "main" TextMesh and
                                                // three gift sprites. The gift sprites sit under
                                                // "Candy_<n>_Selected", where n is the character at
                                                // index 6 of the candy name.
                                                if (tempSelectedBlock._Candy.tag == "12" && ((bool)tempSelectedBlock._Candy.transform.Find("main")))
                                                {
                                                    Color curr_color = tempSelectedBlock._Candy.transform.Find("main").GetComponent<TextMesh>().color;
                                                    tempSelectedBlock._Candy.transform.Find("main").GetComponent<TextMesh>().color = new Color(curr_color.r, curr_color.g, curr_color.b, CandyAlpha);
                                                    tempSelectedBlock._Candy.transform.Find("Candy_" + tempSelectedBlock._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe/gift-red-1").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, CandyAlpha);
                                                    tempSelectedBlock._Candy.transform.Find("Candy_" + tempSelectedBlock._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe/gift-red-2").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, CandyAlpha);
                                                    tempSelectedBlock._Candy.transform.Find("Candy_" + tempSelectedBlock._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe/gift-red-tag").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, CandyAlpha);
                                                }


                                                // Tag "13" candies fade their "main" TextMesh and
                                                // two sprites found under "Candy_<n>_Blast". Nothing
                                                // changes if that child is missing.
                                                if (tempSelectedBlock._Candy.tag == "13")
                                                {
                                                    Transform _Temp = tempSelectedBlock._Candy.transform.Find("Candy_" + tempSelectedBlock._Candy.name.Substring(6, 1) + "_Blast");
                                                    if (_Temp != null)
                                                        if (_Temp.Find("main") != null)
                                                        {
                                                            Color curr_color = _Temp.Find("main").GetComponent<TextMesh>().color;
                                                            _Temp.Find("main").GetComponent<TextMesh>().color = new Color(curr_color.r, curr_color.g, curr_color.b, CandyAlpha);
                                                            _Temp.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, CandyAlpha);
                                                            _Temp.Find("honey_comb_jarTop_anim_f").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, CandyAlpha);
                                                        }
                                                }
                                            }
									}
								}
							}
							
							// Each new chain starts with no two-colour state. Names left over from
							// the previous chain would otherwise affect the destruction counts on
							// release.
							ForTwoColorCandyName1.Clear();
							TwoColorblockInLine = null;
							TwoColorblockInLineCnt = 0;
							
							// Starting on tag 1, 2, 37 or 38 shows an arrow hint with that tag's
							// rotation, unless the block type is 91 to 93.
							if(!BlockNoPowerGenerate.Contains(tempBlock._BlockType))
							{
								if (tempBlock._Candy.tag == "1" || tempBlock._Candy.tag == "2" || tempBlock._Candy.tag == "37" || tempBlock._Candy.tag == "38")
								{
									arrow_hint_Anim(tempBlock, tempBlock._Candy.transform, tempBlock._Candy.tag);
								}
							}


							// The hint count is reset before the tag "3" branch may add the first
							// hint. onBomb_hint_Anim allows at most three hints at a time.
							Bomb_hint_AnimCount = 0;
							if (!BlockNoPowerGenerate.Contains(tempBlock._BlockType) && tempBlock._Candy.tag == "3")
							{
								onBomb_hint_Anim (tempBlock, tempBlock._Candy.transform, tempBlock._Candy.name.Substring (6, 1));
							}

							// A tag "39" start leaves spreadPlus null, and the tag "39" drag
							// clause then accepts a candy of any name.
							spreadPlus = null;
							if(!tempBlock._Candy.tag.Equals("39")) {
								spreadPlus = tempBlock._Candy;
							}
							InLineAnim.Clear();
							// Clearing a pending stop trigger first lets the "scale_new" trigger
							// below play instead of being cancelled at once.
							tempBlock._Candy.GetComponent<Animator>().ResetTrigger("scale_new_stop");
							// The fairy selection animation plays only outside power use and cage
							// mode. Touch up plays its completion animation under the same test.
							if(FairyAnimationController.instance != null && !GamePlayUI.instance.isPowerInUse && !GamePlayUI.instance.IsCageMode)
								FairyAnimationController.instance.FairySelectCandyAnim();
							if(tempBlock._Candy != null && !GamePlayUI.instance.isPowerInUse)
							{
								tempBlock._Candy.GetComponent<Animator>().SetTrigger("scale_new");
							}

							// No stick has been shaken for this chain yet, so the first shake on
							// any block is allowed.
							preMatchBlock = null;
							InLine.Add(tempBlock);
                            // Picks one of 11 clips by chain length. Counts 1 to 11 map to indexes
                            // 0 to 10, and longer chains wrap around: 12 gives index 0, 22 gives
                            // 10 and 23 gives 0. CandyCountSounds must hold at least 11 clips.
                            GamePlay.instance.PlayClipWithoutDelay(GamePlaySounds.instance.CandyCountSounds[InLine.Count <= 11 ? InLine.Count-1 : (InLine.Count % 11 == 0 ? 10 :  InLine.Count % 11 -1) ]);
						

                            // Places the counter at the first block's world position and then
                            // pulls it to local z -2 so it draws in front of the board.
                            CandySelectText.gameObject.SetActive(true);
							CandySelectText.position = new Vector3(InLine[0]._Block.position.x, InLine[0]._Block.position.y, InLine[0]._Block.position.z);
							CandySelectText.localPosition = new Vector3(CandySelectText.localPosition.x, CandySelectText.localPosition.y, -2f);
							selectText.text = InLine.Count.ToString();
							
							// Arms touch up to process this chain.
							doCheckMove = true;
						}
						else if(tempBlock._Candy.tag == "16" || GamePlayUI.instance.isPowerInUse)
						{
							// A tag "16" candy, or any candy while a power is active, does not
							// start a chain but still lets touch up run the power or trigger path.
							doCheckMove = true;
						}
					}
					else if(tempBlock != null)
					{
						// During power use, an empty block with a type above 1, other than 46 and
						// 47, can also be the power's target.
						if(tempBlock._BlockType > 1 && tempBlock._BlockType != 46 && tempBlock._BlockType != 47 && tempBlock._Candy == null && GamePlayUI.instance.isPowerInUse)
							doCheckMove = true;
					}
				}
			}
		}
		else if(GamePlay.instance.SugerCrushRunning && !GamePlay.instance.sugerCrushComplete)
		{
            // Touch input outside a normal turn doubles as a skip for the sugar-crush sequence
            // once it is running and unfinished.
            GamePlay.instance.CallSugerCrushSkip();
		}
	}
	
	
	/// <summary>
	/// Ends a gesture. After clearing the counter, it may reclassify a barely moved one-block drag
	/// as a tap, then either dispatches a power, trigger or swap, or finalises and destroys the
	/// chain. It then restores candy alpha and colliders and removes every link object.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		// Both singletons must exist, since everything below dereferences them. The link cleanup
		// after this block still runs either way.
		if(GamePlay.instance != null && GamePlayUI.instance != null)
		{
				if(InputController.canInput)
					if(!GamePlayUI.instance.isGamePaused)
					{
						// The counter is hidden on every release, whether the chain succeeds or
						// not.
						CandySelectText.gameObject.SetActive (false);
						selectText.text = "0";
						// A one-block chain that was dragged still counts as a tap when nothing on
						// layer 8 lies under the pointer and the pointer ended within 20 units of
						// the press, in the units the gesture events report.
						if(InLine.Count == 1)
						{
							if(dragging)
							{
								Ray ray = boardCam.ScreenPointToRay(Input.mousePosition);
								// Layer mask 1 << 8 restricts this pick to layer 8, with a ray
								// length of 10.
								RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
								GameObject ob = (hit.collider != null) ? hit.transform.gameObject : null;
								if(ob == null)
								{
									if(Vector2.Distance(touchDownPos, pos) <= 20 )
									{
										dragging = false;
									}
								}
							}
						}

						// Clearing the flag first keeps a second release from reprocessing the
						// same press.
						if(doCheckMove)
						{
							doCheckMove = false;
							// Dispatch happens after a tap, whenever help is on screen, or while a
							// power is in use outside help. A real drag outside those modes goes
							// straight to chain finalisation.
							if(!dragging || GamePlayUI.instance.isHelpOnScreen || (GamePlayUI.instance.isPowerInUse == true && !GamePlayUI.instance.isHelpOnScreen))
							{
								
                                // The checks run in priority order, so only the first active mode
                                // runs: swap, then hammer, bomb and horizontal stripe, and finally
                                // the tap trigger when no power is in use.
                                GamePlay.instance.LastCandyBlocks.Clear ();
								if(GameProcess.instance.swapOnce)
								{ 
									StartCoroutine(GameProcess.instance.swappingProcess ());
								}
								else if(GameProcess.instance.hammerPower)
								{
									StartCoroutine(GameProcess.instance.HammerPower ());
								}
								else if(GameProcess.instance.BombPowerOn)
								{
									StartCoroutine(GameProcess.instance.BombBlastPower ());
								}
								else if(GameProcess.instance.HorizontalStripeOn)
								{
									StartCoroutine(GameProcess.instance.HorizontalStripePower ());
								}
								else if(!GamePlayUI.instance.isPowerInUse)
								{
									// Picks the released-on block on layer 8. It feeds both the
									// tutorial gates and triggerThis.
									Ray ray = boardCam.ScreenPointToRay(Input.mousePosition);
									RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, 1 << 8);
									GameObject hitObject = (hit.collider != null) ? hit.transform.gameObject : null;

									// At each tutorial stage listed below, only a release on one
									// of the named block objects advances the stage. It sets
									// canCheckTutorial again and calls that help component's step
									// method; any other release leaves canCheckTutorial false.
									bool canCheckTutorial = true;
									if (GamePlay.instance.helpMatch8Stage == 2 && Constants.showHelp)
								 	{
										canCheckTutorial = false;
										if (hitObject != null)
									 	{
											if (hitObject.name.Equals("4_4") || hitObject.name.Equals("3_4"))
											{
												canCheckTutorial = true;
												GamePlay.instance.helpMatch8Stage = 3;
												transform.GetComponent<HelpMatch8>().finish2Start3 ();
											}
									    }
									}
									else if (GamePlay.instance.helpMatchWrapperStage == 2 && Constants.showHelp)
									{
										canCheckTutorial = false;
										if (hitObject != null)
										{
											if (hitObject.name.Equals("4_4"))
											{
												canCheckTutorial = true;
												GamePlay.instance.helpMatchWrapperStage = 0;
												transform.GetComponent<HelpMatchWrapper>().finish2Start3 ();
											}
										}
									}
									else if (GamePlay.instance.helpMatchOnfireStage == 1 && Constants.showHelp)
									{
										canCheckTutorial = false;
										if (hitObject != null)
										{
											if (hitObject.name.Equals("5_7"))
											{
												canCheckTutorial = true;
												GamePlay.instance.helpMatchOnfireStage = 2;
												transform.GetComponent<HelpMatchOnfire>().finish1Start2 ();
											}
										}
									}
									else if (GamePlay.instance.helpMatchOnfireStage == 2 && Constants.showHelp)
									{
										canCheckTutorial = false;
										if (hitObject != null)
										{
											if (hitObject.name.Equals("5_4"))
											{
												canCheckTutorial = true;
												GamePlay.instance.helpMatchOnfireStage = 3;
												transform.GetComponent<HelpMatchOnfire>().finish2Start3 ();
											}
										}
									}
									else if (GamePlay.instance.helpMatchBossStage == 2 && Constants.showHelp)
									{
									    canCheckTutorial = false;
									    if (hitObject != null)
									    {
									        if (hitObject.name.Equals("1_1"))
									        {
									            canCheckTutorial = true;
									            GamePlay.instance.helpMatchBossStage = 3;
									            transform.GetComponent<HelpMatchBoss>().finish2Start3();
									        }
									    }
									}
									else if (GamePlay.instance.helpMatchBoss2Stage == 2 && Constants.showHelp)
									{
									    canCheckTutorial = false;
									    if (hitObject != null)
									    {
									        if (hitObject.name.Equals("6_6"))
									        {
									            canCheckTutorial = true;
									            GamePlay.instance.helpMatchBoss2Stage = 3;
									            transform.GetComponent<HelpMatchBoss2>().finish2Start3();
									        }
									    }
									}
									else if (GamePlay.instance.helpMatchRabbitStage == 2 && Constants.showHelp)
									{
										canCheckTutorial = false;
										if (hitObject != null)
										{
											if (hitObject.name.Equals("5_1"))
											{
												canCheckTutorial = true;
												GamePlay.instance.helpMatchRabbitStage = 4;
												transform.GetComponent<HelpMatchRabbit>().finish2Start3 ();
											}
										}
									}
									else if (GamePlay.instance.helpMatchBirdStage == 3 && Constants.showHelp)
									{
										canCheckTutorial = false;
										if (hitObject != null)
										{
											if (hitObject.name.Equals("3_2"))
											{
												canCheckTutorial = true;
												GamePlay.instance.helpMatchBirdStage = 4;
												transform.GetComponent<HelpMatchBird>().finish3Start4 ();
											}
										}
									}
									else if (GamePlay.instance.helpMatchJamStage == 2 && Constants.showHelp)
									{
										canCheckTutorial = false;
										if (hitObject != null)
										{
											if (hitObject.name.Equals("3_2") || hitObject.name.Equals("1_0"))
											{
												canCheckTutorial = true;
												GamePlay.instance.helpMatchJamStage = 0;
												transform.GetComponent<HelpMatchJam>().finish2Start3 ();
											}
										}
									}

									// In help mode, no trigger fires while helpMatchPowerCombStage
									// is 1. A one-block chain released off the board triggers its
									// own block only when the tutorial gate allowed it; every
									// other case passes hitObject, which may be null.
									if (Constants.showHelp)
									{
										if(InLine.Count == 1 && hitObject == null && canCheckTutorial)
										{
											if (GamePlay.instance.helpMatchPowerCombStage != 1)
												StartCoroutine(GameProcess.instance.triggerThis(InLine[0]._Block.gameObject));
										}
										else
										{
											if (GamePlay.instance.helpMatchPowerCombStage != 1)
												StartCoroutine(GameProcess.instance.triggerThis(hitObject));
										}
									}
									else
									{
										// Outside help, a one-block chain released off the board
										// triggers its start block, and otherwise the released-on
										// object is triggered.
										if(InLine.Count == 1 && hitObject == null)
										{
											StartCoroutine(GameProcess.instance.triggerThis(InLine[0]._Block.gameObject));
										}
										else
										{
											StartCoroutine(GameProcess.instance.triggerThis(hitObject));
										}
									}

								}
							}

							// Finalisation runs only without an active power. The power branch
							// further down only cleans up visuals and drops the chain.
							if(!GamePlayUI.instance.isPowerInUse)
							{
								dragging = false;

								// Input is locked for any chain of two or more, and for a single
								// block whose tag is not 1, 2, 3, 37, 38 or 4. destroyInLineCandy
								// unlocks with the same test when the chain does not qualify.
								if(InLine.Count > 1 || InLine.Count == 1 && InLine[0]._Candy != null && InLine[0]._Candy.tag != "1" && InLine[0]._Candy.tag != "2" && InLine[0]._Candy.tag != "3" && InLine[0]._Candy.tag != "37" && InLine[0]._Candy.tag != "38" && InLine[0]._Candy.tag != "4")
								{
									Singleton<InputController>.Instance.DisableInput();
								}
								// Plays the fairy's completion animation under the same power and
								// cage-mode test used at selection time.
								if(FairyAnimationController.instance != null && !GamePlayUI.instance.isPowerInUse && !GamePlayUI.instance.IsCageMode)
									FairyAnimationController.instance.FairySelectCandyCompAnim();
								// Called with its default "0", this hides every power indicator
								// before the chain is judged.
								powerIndicateFunction ();
								// CondyCanDestroy and findition must both end true for the chain
								// to go to destroyInLineCandy.
								bool CondyCanDestroy = false;
								bool findition = true;
								int tempCount = 0; int ForTwoColorCandycnt = 0; int ForTwoColorCandycnt1 = 0;
								// For each chain block this counts candies named after the
								// two-colour parts, then undoes the selection visuals: tweens, the
								// "power_indicate" child, hint objects, rotation and x/y scale.
								foreach(BlockManager tempCandyBlock in InLine)
								{
									tempCount++;
									if(tempCandyBlock._Candy != null)
									{
										// Tag "34" candies are not counted. The else means a name
										// that matches part 0 is never also counted for part 1.
										if(tempCandyBlock._Candy.tag != "34" && ForTwoColorCandyName1.Count > 0 && ForTwoColorCandyName1[0] == tempCandyBlock._Candy.name)
										{
											ForTwoColorCandycnt++;
										} 
                                        else if (tempCandyBlock._Candy.tag != "34" && ForTwoColorCandyName1.Count > 1 && ForTwoColorCandyName1[1] == tempCandyBlock._Candy.name)
                                        {
                                            ForTwoColorCandycnt1++;
                                        }

                                        iTween.Stop(tempCandyBlock._Candy);
										if(tempCandyBlock._Candy.transform.Find("power_indicate") != null)
										{
											Destroy(tempCandyBlock._Candy.transform.Find("power_indicate").gameObject);
										}

										// Hints are destroyed, not just hidden, which also lowers
										// Bomb_hint_AnimCount for tag "3" candies.
										if (ParticleContainer.Find ("hint_parent_" + tempCandyBlock._Block.name) != null)
										{
											DestroyHintParticle (tempCandyBlock, true);
										}

										tempCandyBlock._Candy.transform.localEulerAngles = new Vector3(0, 0, 0);
										tempCandyBlock._Candy.transform.localScale = new Vector3(1,1, tempCandyBlock._Candy.transform.localScale.z);
                                    }
									// One block of a type other than 39 to 41 whose candy is not
									// tag "35" is enough to make the chain destroyable.
									if(tempCandyBlock._BlockType != 39 && tempCandyBlock._BlockType != 40 && tempCandyBlock._BlockType != 41 && tempCandyBlock._Candy != null && tempCandyBlock._Candy.tag != "35")
									  CondyCanDestroy = true;
									if(tempCandyBlock._Candy != null)
									{
										// A tag "34" candy blocks destruction unless more than one
										// block follows it in the chain, and the last tag "34" in
										// the chain decides. For example, in a chain of 5 a tag
										// "34" at position 3 leaves 2 blocks after it and passes,
										// while one at position 4 leaves 1 and fails.
										if(tempCandyBlock._Candy.tag == "34")
										{
											findition = false;
											if(InLine.Count - tempCount > 1)
												findition = true;
										}
									}
                                }
                                // The tag "34" block is lifted when both two-colour parts were
                                // matched by more than one chain candy.
                                if (!findition && ForTwoColorCandycnt > 1 && ForTwoColorCandycnt1 > 1)
                                    findition = true;
                                // The match hint restarts for an empty chain, for one block whose
                                // tag is not in powercandyTagList, and for two blocks where one
                                // has tag "0" and the other is not tag "4".
                                if (InLine.Count == 0 || (InLine.Count <= 1 && InLine[0]._Candy != null && !powercandyTagList.Contains(InLine[0]._Candy.tag)) ||
									(InLine.Count == 2 && ((InLine[0]._Candy != null && InLine[0]._Candy.tag == "0" && InLine[1]._Candy.tag != "4") 
										|| (InLine[1]._Candy != null && InLine[1]._Candy.tag == "0" && InLine[0]._Candy.tag != "4")))) {
									MatchIndicator.instance.StartHint ();
								}
								if(CondyCanDestroy  && findition)
								{
									// During a help sequence, a chain is destroyed only when its
									// length equals GameProcess.helpBlockMatchList. When that list
									// is empty, any chain is destroyed.
									if(InLine.Count == GameProcess.instance.helpBlockMatchList.Count || GameProcess.instance.helpBlockMatchList.Count == 0)
									{
										StartCoroutine(destroyInLineCandy(InLine));
									}
									else
									{
										// A rejected chain unlocks input, sends the stop trigger
										// to each chain candy and clears the chain and the
										// two-colour state.
										Singleton<InputController>.Instance.EnableInput();
										
										for(int tempInLineBlockCnt = 0; tempInLineBlockCnt < InLine.Count; tempInLineBlockCnt++)
										{
											if(InLine[tempInLineBlockCnt]._Candy != null)
											{
												InLine[tempInLineBlockCnt]._Candy.GetComponent<Animator>().SetTrigger("scale_new_stop");
											}
										}

										ClearInLine();
										TwoColorblockInLine = null; TwoColorblockInLineCnt = 0;
									}
								}
								else
								{
									Singleton<InputController>.Instance.EnableInput();
									
									for(int tempInLineBlockCnt = 0; tempInLineBlockCnt < InLine.Count; tempInLineBlockCnt++)
									{
										if(InLine[tempInLineBlockCnt]._Candy != null)
										{
											InLine[tempInLineBlockCnt]._Candy.GetComponent<Animator>().SetTrigger("scale_new_stop");
										}
									}
									
									ClearInLine();
									TwoColorblockInLine = null; TwoColorblockInLineCnt = 0;
								}
							}
							else
							{
								// While a power is in use, only the selection visuals are undone.
								// The chain is then dropped without being matched.
								foreach(BlockManager tempCandyBlock in InLine)
								{
									if(tempCandyBlock._Candy != null)
									{
										// Tweens are left running here because this branch is only
										// reached while isPowerInUse is true.
										if(!GamePlayUI.instance.isPowerInUse)
										{
											iTween.Stop(tempCandyBlock._Candy);
										}
										if(tempCandyBlock._Candy.transform.Find("power_indicate") != null)
										{
											Destroy(tempCandyBlock._Candy.transform.Find("power_indicate").gameObject);
										}

										if (ParticleContainer.Find ("hint_parent_" + tempCandyBlock._Block.name) != null)
										{
											DestroyHintParticle (tempCandyBlock, true);
										}

										tempCandyBlock._Candy.transform.localEulerAngles = new Vector3(0, 0, 0);
										tempCandyBlock._Candy.transform.localScale = new Vector3(1,1, tempCandyBlock._Candy.transform.localScale.z);
									}
								}



								for(int tempInLineBlockCnt = 0; tempInLineBlockCnt < InLine.Count; tempInLineBlockCnt++)
								{
									if(InLine[tempInLineBlockCnt]._Candy != null)
									{
										InLine[tempInLineBlockCnt]._Candy.GetComponent<Animator>().SetTrigger("scale_new_stop");
									}
								}
								
								ClearInLine();
							}
						}

						// Restores every candy's alpha and extra renderers to 1 and stops the soda
						// opacity animation. This is skipped while a swap is pending, so the swap
						// keeps its dimmed board.
						foreach(BlockManager tempBlock in GamePlay.instance.totalUsebleBlockList)
						{
							if(!GameProcess.instance.swapOnce && tempBlock._Candy != null)
							{
								tempBlock._Candy.transform.GetComponent<tk2dSprite>().color = new Color (1f, 1f, 1f, 1f);
								if (tempBlock._Candy.transform.Find ("soda idle") && tempBlock._Candy.transform.Find ("soda idle").GetChild (0).GetComponent<SpriteRenderer> () != null)
									tempBlock._Candy.transform.Find ("soda idle").GetChild (0).GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);

								if (tempBlock._Candy.tag == "3" || tempBlock._Candy.tag == "1" || tempBlock._Candy.tag == "2" || tempBlock._Candy.tag == "37" || tempBlock._Candy.tag == "38")
								{
									if (tempBlock._Candy.transform.Find ("soda idle") != null && tempBlock._Candy.transform.Find ("soda idle").gameObject.activeInHierarchy && tempBlock._Candy.transform.Find ("soda idle").GetComponent<ParticleOpecityChange> () != null)
										tempBlock._Candy.transform.Find ("soda idle").GetComponent<ParticleOpecityChange> ().StopAnimation ();
								}

								if (tempBlock._Candy.tag == "12" && ((bool)tempBlock._Candy.transform.Find ("main"))) {

									Color curr_color = tempBlock._Candy.transform.Find ("main").GetComponent<TextMesh> ().color;
									tempBlock._Candy.transform.Find ("main").GetComponent<TextMesh> ().color = new Color (curr_color.r, curr_color.g, curr_color.b, 1f);
									tempBlock._Candy.transform.Find ("Candy_" + tempBlock._Candy.name.Substring (6, 1) + "_Selected/gift_box_anim_stripe/gift-red-1").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
									tempBlock._Candy.transform.Find ("Candy_" + tempBlock._Candy.name.Substring (6, 1) + "_Selected/gift_box_anim_stripe/gift-red-2").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
									tempBlock._Candy.transform.Find ("Candy_" + tempBlock._Candy.name.Substring (6, 1) + "_Selected/gift_box_anim_stripe/gift-red-tag").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
								}


								if (tempBlock._Candy.tag == "13") {
										Transform _Temp = tempBlock._Candy.transform.Find ("Candy_" + tempBlock._Candy.name.Substring (6, 1) + "_Blast");
										if (_Temp != null)
										if (_Temp.Find ("main") != null) {
												Color curr_color = _Temp.Find ("main").GetComponent<TextMesh> ().color;
												_Temp.Find ("main").GetComponent<TextMesh> ().color = new Color (curr_color.r, curr_color.g, curr_color.b, 1f);
												_Temp.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
												_Temp.Find ("honey_comb_jarTop_anim_f").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);

										}
								}
							}
							
							// Colliders come back on when neither help nor power is active, and
							// always for blocks in HelpMatchCandyCount. The test reads as (no help
							// and no power) or listed block.
							if(!GamePlayUI.instance.isHelpOnScreen && !GamePlayUI.instance.isPowerInUse || GamePlayUI.instance.HelpMatchCandyCount.Contains(tempBlock))
								tempBlock._Block.GetComponent<PolygonCollider2D>().enabled = true;
						}
					}
		}
		// Runs on every release, including paused or input-locked ones, so no link object or drag
		// permission outlives the gesture.
		StripeRemoveAll();CanDragOnBoard = false;
	}



	/// <summary>
	/// The parameter shadows the InLine field, and touch up passes that same field. The coroutine
	/// decides whether the chain counts as a move, and if it does, hands a copy to
	/// GamePlay.CheckMatchingForSwipedBlocks and waits for it to finish.
	/// </summary>
	IEnumerator destroyInLineCandy(List<BlockManager> InLine)
	{
		// With help on screen, only a chain whose length equals HelpMatchCandyCount can proceed.
		if(!GamePlayUI.instance.isHelpOnScreen || ( GamePlayUI.instance.isHelpOnScreen && InLine.Count == GamePlayUI.instance.HelpMatchCandyCount.Count))
		{
			// A chain qualifies in any of these cases: tag "35" followed directly, or one block
			// later, by tag "36"; a length of at least NoOfMatchCandy, except that a chain
			// starting on tag "35" also needs more than 3 blocks; two leading blocks of types 42
			// to 51 or below 39 whose tags are each 1 to 4, 37 or 38; or a leading pair of tags
			// "0" and "4" in either order.
			if((InLine.Count == 2 && InLine[0]._Candy != null && InLine[0]._Candy.tag == "35" && InLine[1]._Candy != null && InLine[1]._Candy.tag == "36")
				|| (InLine.Count == 3 && InLine[0]._Candy != null && InLine[0]._Candy.tag == "35" && InLine[2]._Candy != null && InLine[2]._Candy.tag == "36")
				|| (InLine.Count > Constants.NoOfMatchCandy - 1 && (InLine[0]._Candy.tag != "35" || (InLine[0]._Candy.tag == "35" && InLine.Count > 3)))
				|| (InLine.Count > 1 && (InLine[0]._BlockType == Mathf.Clamp(InLine[0]._BlockType, 42, 51) || InLine[0]._BlockType < 39) && (InLine[1]._BlockType == Mathf.Clamp(InLine[1]._BlockType, 42, 51) || InLine[1]._BlockType < 39) && int.Parse(InLine[0]._Candy.tag) > 0 && (int.Parse(InLine[0]._Candy.tag) <= 4 || int.Parse(InLine[0]._Candy.tag) == 37 || int.Parse(InLine[0]._Candy.tag) == 38) && int.Parse(InLine[1]._Candy.tag) > 0 && (int.Parse(InLine[1]._Candy.tag) <= 4 || int.Parse(InLine[1]._Candy.tag) == 37 || int.Parse(InLine[1]._Candy.tag) == 38))
				|| (InLine.Count > 1 && (int.Parse(InLine[0]._Candy.tag) == 0 && int.Parse(InLine[1]._Candy.tag) == 4 || int.Parse(InLine[1]._Candy.tag) == 0 && int.Parse(InLine[0]._Candy.tag) == 4)))
			{
				// Move bookkeeping runs before the match, so the moves display and GamePlay's
				// pre-move state reflect this move.
				GamePlay.instance.setVarBeforeMove();
				GamePlayUI.instance.updateMovesCountText(false);
				GamePlay.instance.LastCandyBlocks.Clear ();
				
				GamePlay.instance.SwipeThisCandys();
				
				// Copies the chain so the match coroutine works on its own list while this one
				// finishes cleanup.
				List<BlockManager> InLineFinal = new List<BlockManager>();
				InLineFinal.AddRange(InLine);
				// With false, ClearInLine leaves the list and the counter untouched, so InLine
				// still holds the chain while the copy is processed.
				ClearInLine(false);
				
				// Waits for the whole match sequence, so the stop triggers and clearing below
				// happen only after it completes.
				yield return StartCoroutine(GamePlay.instance.CheckMatchingForSwipedBlocks(InLineFinal, false));
								
			}
			else
			{
				// A chain that does not qualify unlocks input under the same test touch up used to
				// lock it, so single special candies that were never locked are not unlocked here.
				if(InLine.Count > 1 || InLine.Count == 1 && InLine[0]._Candy.tag != "1" && InLine[0]._Candy.tag != "2" && InLine[0]._Candy.tag != "3" && InLine[0]._Candy.tag != "37" && InLine[0]._Candy.tag != "38" && InLine[0]._Candy.tag != "4")	{
					Singleton<InputController>.Instance.EnableInput();
				}
			}
		}
		else
		{
			if(InLine.Count > 1 || InLine.Count == 1 && InLine[0]._Candy.tag != "1" && InLine[0]._Candy.tag != "2" && InLine[0]._Candy.tag != "3" && InLine[0]._Candy.tag != "37" && InLine[0]._Candy.tag != "38" && InLine[0]._Candy.tag != "4")
			{
				Singleton<InputController>.Instance.EnableInput();
			}
		}

		// Runs on every path. It stops the selection animation on each candy still in the list and
		// then clears the chain.
		for(int tempInLineBlockCnt = 0; tempInLineBlockCnt < InLine.Count; tempInLineBlockCnt++)
		{
			if(InLine[tempInLineBlockCnt]._Candy != null)
			{
				InLine[tempInLineBlockCnt]._Candy.GetComponent<Animator>().SetTrigger("scale_new_stop");
			}
		}
		

		ClearInLine();
	}

	/// <summary>
	/// The block whose stick was last shaken. OnDraggingEvent clears it when the pointer moves to a
	/// different block, so a shake repeats only after the pointer leaves and comes back.
	/// </summary>
	BlockManager preMatchBlock = null;
	/// <summary>
	/// Gives feedback when a stick stops the chain. It spawns a pooled particle at the stick, 0.52
	/// in front of it, and shakes the stick across its own orientation for half a time unit.
	/// </summary>
	void onShakeStick(StickManager sm, BlockManager blockInLine)
	{
			if (preMatchBlock == null || preMatchBlock != blockInLine)
			{

					// Non-breakable sticks use the "sparkel" particle. Breakable ones use
					// "breakable-wave-" plus their _BreakCount, rotated 90 degrees when _Direction
					// is 0.
					if(!sm._Breakable)
					{
						Transform ptcl = ParticleSpawner.ParticlePool.Spawn ("sparkel");
						ptcl.transform.position = new Vector3 (sm._Stick.transform.position.x, sm._Stick.transform.position.y, sm._Stick.transform.position.z- 0.52f);
					}
					else
					{
						Transform ptcl = ParticleSpawner.ParticlePool.Spawn("breakable-wave-" + sm._BreakCount);
						ptcl.transform.position = new Vector3(sm._Stick.transform.position.x, sm._Stick.transform.position.y, sm._Stick.transform.position.z- 0.52f);
						if (sm._Direction == 0)
							ptcl.transform.localEulerAngles = new Vector3 (0, 0, 90);
						else
							ptcl.transform.localEulerAngles = new Vector3 (0, 0, 0);
					}
					
					// A _Direction of 0 shakes along y and any other value shakes along x, in both
					// cases by -0.05 over TimeDecreaseFactor * 0.5 seconds.
					if(sm._Direction == 0)
						iTween.ShakePosition(sm._Stick, iTween.Hash("y", -0.05f, "easeType", iTween.EaseType.linear, "time", GamePlay.TimeDecreaseFactor * 0.5f));
					else
						iTween.ShakePosition(sm._Stick, iTween.Hash("x", -0.05f, "easeType", iTween.EaseType.linear, "time", GamePlay.TimeDecreaseFactor * 0.5f));
			}
	}
	
	/// <summary>
	/// Extends or trims the chain as the pointer moves. It linecasts from the last block's centre
	/// to the pointer, and a block not yet in the chain is appended if it passes the kind rule,
	/// adjacency and the stick check. A hit among the last three chain entries trims back instead.
	/// </summary>
	void OnDraggingEvent(DragInfo dragInfo)
	{

		if(CanDragOnBoard)
		{
			// With no chain yet, each drag event retries the touch-down logic at the drag
			// position.
			if(InLine.Count <= 0)
			{
				OnTouchDownEvent(dragInfo.pos);
			}

			else
			{
				if(InputController.canInput)
					if(!GamePlayUI.instance.isGamePaused )
						if(!GamePlayUI.instance.isPowerInUse)
						{
							// Marks the gesture as a drag. Touch up may still turn a one-block
							// drag back into a tap.
							dragging = true;
							
							if( doCheckMove && InLine.Count > 0)
							{
								GameObject hitObject = null;
								
								// The collider of the block before last is re-enabled and the last
								// block's collider is disabled. The linecast from the last block
								// then cannot hit its own block but can hit the previous one,
								// which is how backtracking is detected.
								if(InLine.Count >= 2)
								{
									InLine[InLine.Count - 2]._Block.GetComponent<PolygonCollider2D>().enabled = true;
									
								}
								
								if(InLine.Count >= 1)
								{
									InLine[InLine.Count - 1]._Block.GetComponent<PolygonCollider2D>().enabled = false;
									
								}
								
								Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
								
								mousePos.z = 0;
								
								// The cast starts at the last chain block, so only blocks lying
								// toward the pointer from the chain's end can be hit.
								RaycastHit2D hit = Physics2D.Linecast(InLine[InLine.Count - 1]._Block.transform.position, mousePos);
								
								if(hit.collider != null) {
									
									hitObject = hit.transform.gameObject;
									
									
									// Untagged objects are ignored; only tagged block objects are
									// mapped back to blocks.
									if(hitObject != null && hitObject.tag != "Untagged" && InLine.Count > 0)
									{
										
										// As on touch down, quest mode limits the blocks that may
										// be added to TakeBoundry's rows.
										BlockManager tempBlock = GameProcess.instance.GetBlockByIndex(hitObject); 
										
										if(LevelReader.instance.CheckQuestMode)
										{
											CheckingForCage = CheckingIsItValidBlock(tempBlock);
										}
										else
										{
											CheckingForCage = true;
										}

										// preMatchBlock is cleared when the pointer reaches a
										// different block, so the same stick can shake again
										// later.
										if (preMatchBlock != tempBlock)
										{
											preMatchBlock = null;
										}
										// BlockEnd ends up as the last chain block that holds a
										// candy. The loop below fills it in, and it stays the
										// final entry if none has a candy.
										BlockManager BlockEnd = InLine[InLine.Count-1];
										
										if(!InLine.Contains(tempBlock) && CheckingForCage)
										{
											foreach(BlockManager tempSelectedBlock in InLine)
											{
												if(tempSelectedBlock._Candy != null)
													BlockEnd = tempSelectedBlock;
											}
											
											// Every candy the kind rule reads must exist: the new
											// one, BlockEnd's and the first chain block's.
											if(tempBlock._Candy != null && tempBlock._Candy.tag != null && BlockEnd._Candy != null && BlockEnd._Candy.tag != null 
											   && InLine[0]._Candy != null)
											{
												// Pre-filter on the target block. Its type must be
												// 42 to 51, or 91 to 93 when the first candy is not
												// tag "4"; its tag must not be one of the excluded
												// tags; and the chain must not end on tag "36".
												if((tempBlock._BlockType == Mathf.Clamp(tempBlock._BlockType, 42, 51) || (tempBlock._BlockType == Mathf.Clamp(tempBlock._BlockType, 91, 93) && InLine[0]._Candy.tag != "4")) && tempBlock._Candy.tag != "13" && tempBlock._Candy.tag != "15" && tempBlock._Candy.tag != "35" && tempBlock._Candy.tag != "16" && tempBlock._Candy.tag != "32" && tempBlock._Candy.tag != "40" && tempBlock._Candy.tag != "8" && InLine[InLine.Count-1]._Candy.tag != "36")
												{
													
													// Join rule, any clause enough: (a) same name as
													// BlockEnd and containing the first name, from the
													// third block on, with no "36" involved; (b) name
													// contained in TwoColorblockInLine; (c) chains
													// starting on "35"; (d) tag "39" involved and
													// spreadPlus allows the name; (e) both blocks of the
													// listed types, with a first step pairing tag "4" on
													// a shared 7-character prefix, or all three names
													// equal, which is how a plain second candy joins;
													// (f) second-block special-tag pairings through
													// NoPowerIndicate, unless the first tag is "12".
													if(tempBlock._Candy.name == BlockEnd._Candy.name && tempBlock._Candy.name.Contains(InLine[0]._Candy.name) 
                                                        && InLine.Count > 1 && tempBlock._Candy.tag != "36" && InLine[InLine.Count - 1]._Candy.tag != "36" || (TwoColorblockInLine != null && TwoColorblockInLine.Contains(tempBlock._Candy.name)) 
                                                        || (InLine[0]._Candy.tag == "35" && tempBlock._BlockType != Mathf.Clamp(tempBlock._BlockType, 91, 93) && ((int.Parse(tempBlock._Candy.tag) < 4 || tempBlock._Candy.tag == "37" || tempBlock._Candy.tag == "38" || tempBlock._Candy.tag == "12") && (InLine.Count < 2 || InLine[InLine.Count - 1]._Candy.name == tempBlock._Candy.name) || tempBlock._Candy.tag == "36")) 
                                                        || ((tempBlock._Candy.tag == "39" || BlockEnd._Candy.tag == "39" || InLine[0]._Candy.tag == "39") && InLine.Count > 0 && (spreadPlus == null || tempBlock._Candy.tag.Equals("39") || spreadPlus.name == tempBlock._Candy.name))
                                                        || ((tempBlock._BlockType == Mathf.Clamp(tempBlock._BlockType, 42, 51) || tempBlock._BlockType == Mathf.Clamp(tempBlock._BlockType, 91, 93)) && (InLine[0]._BlockType == Mathf.Clamp(InLine[0]._BlockType, 42, 51) || InLine[0]._BlockType == Mathf.Clamp(InLine[0]._BlockType, 91, 93)) 
                                                        && tempBlock._Candy.tag != "13" && ((tempBlock._Candy.tag == "4" && InLine.Count == 1 && InLine[0]._Candy.tag != "35" || InLine[0]._Candy.tag == "4" && InLine.Count == 1 && tempBlock._Candy.tag != "34" && tempBlock._Candy.tag != "36") 
                                                        && InLine[0]._Candy.name.Substring(0, 7) == tempBlock._Candy.name.Substring(0, 7) || tempBlock._Candy.name == BlockEnd._Candy.name 
                                                        && InLine[0]._Candy.name == BlockEnd._Candy.name))
                                                        || ((tempBlock._Candy.tag == "3" && InLine[0]._Candy.tag != "0" || InLine[0]._Candy.tag == "3" && InLine.Count == 1 && NoPowerIndicate.Contains(tempBlock._Candy.tag) || tempBlock._Candy.tag == "2" && InLine[0]._Candy.tag != "0" || InLine[0]._Candy.tag == "2" && InLine.Count == 1 && NoPowerIndicate.Contains(tempBlock._Candy.tag) || tempBlock._Candy.tag == "37" && InLine[0]._Candy.tag != "0" || InLine[0]._Candy.tag == "37" && InLine.Count == 1 && NoPowerIndicate.Contains(tempBlock._Candy.tag) || tempBlock._Candy.tag == "38" && InLine[0]._Candy.tag != "0" || InLine[0]._Candy.tag == "38" && InLine.Count == 1 && NoPowerIndicate.Contains(tempBlock._Candy.tag) || tempBlock._Candy.tag == "1" && InLine[0]._Candy.tag != "0" || InLine[0]._Candy.tag == "1" && InLine.Count == 1 && NoPowerIndicate.Contains(tempBlock._Candy.tag) || tempBlock._Candy.tag == "4" && InLine[0]._Candy.tag == "0" && InLine.Count == 1 || InLine[0]._Candy.tag == "4" && InLine.Count == 1 && NoPowerIndicate.Contains(tempBlock._Candy.tag) || tempBlock._Candy.tag == "0" && InLine[0]._Candy.tag == "4" && InLine.Count == 1 || InLine[0]._Candy.tag == "4" && InLine.Count == 1 && NoPowerIndicate.Contains(tempBlock._Candy.tag)) && InLine[0]._Candy.tag != "12" && (NoPowerIndicate.Contains(tempBlock._Candy.tag) || NoPowerIndicate.Contains(InLine[0]._Candy.tag)) && InLine.Count < 2))
													{
														// The new block must neighbour the last chain entry,
														// through _AdjacentBlocks or one of the four
														// diagonal links. BlockEnd is used only for the
														// stick checks.
														if(InLine[InLine.Count-1]._AdjacentBlocks.Contains(tempBlock) || tempBlock == InLine[InLine.Count-1]._RightDownAdjacentBlock || tempBlock == InLine[InLine.Count-1]._RightUpperAdjacentBlock || tempBlock == InLine[InLine.Count-1]._LeftDownAdjacentBlock || tempBlock == InLine[InLine.Count-1]._LeftUpperAdjacentBlock)
														{ 
															
															// A stick directly between BlockEnd and the target
															// blocks the step. A diagonal step is blocked only
															// when the target's two orthogonal neighbours next
															// to the shared corner each have a stick on that
															// corner's side.
															bool isStickOn = false;
															// The up and low flags are declared outside the
															// stick loop, so two different sticks can set them
															// in separate iterations before the pair check
															// passes.
															int up1 =0,Low1=0,up2=0,Low2=0, up3=0,Low3=0,up4=0,Low4=0;
															StickManager bw1 = null , bw2 = null;
															
															// Sticks are checked only when the level uses them.
															// Without them, isStickOn stays false.
															if(GamePlay.instance.isStickUsed)
															{
																

																foreach(StickManager sm in GamePlay.instance.groupOfStick)
																{
																	

																	// A stick joining the target and BlockEnd in either
																	// order blocks the step directly.
																	if((sm._FirstBlock == tempBlock && sm._SecondBlock == BlockEnd) || (sm._FirstBlock == BlockEnd && sm._SecondBlock == tempBlock))
																	{	
																		isStickOn = true;
																		onShakeStick(sm, tempBlock);
																		break;
																	}
																	
																	else if(InLine[InLine.Count - 1]._RightDownAdjacentBlock == tempBlock)
																	{
																	
																		
																		// For a right-down step, the blocking pair is a
																		// stick on the target's up neighbour and a stick on
																		// its left neighbour, each also touching the target
																		// or BlockEnd.
																		if((sm._FirstBlock == tempBlock._UpAdjacentBlock && (tempBlock == sm._SecondBlock || BlockEnd == sm._SecondBlock)) || (sm._SecondBlock == tempBlock._UpAdjacentBlock && (tempBlock == sm._FirstBlock || BlockEnd == sm._FirstBlock)))
																		{
																			up1 = 1;
																			bw1 = sm;
																		   
																		}
																		
																		if((sm._FirstBlock == tempBlock._LeftAdjacentBlock && (tempBlock == sm._SecondBlock || BlockEnd  == sm._SecondBlock)) || (sm._SecondBlock == tempBlock._LeftAdjacentBlock && (tempBlock == sm._FirstBlock || BlockEnd == sm._FirstBlock)))
																		{
																			Low1 = 1;
																			bw2 = sm;
																
																		}
																		
																		// Only when both sides of the corner are closed is
																		// the step blocked, and both sticks shake.
																		if(up1 == 1 && Low1 == 1)
																		{
																			isStickOn = true;
																			up1 = 0; Low1 = 0;
																			
																			onShakeStick(bw1, tempBlock);
																			onShakeStick(bw2, tempBlock);
																			break;
																		}
																	
																		
																	}
																	
																	else if(InLine[InLine.Count - 1]._RightUpperAdjacentBlock == tempBlock)
																	{
																		

																		// A right-up step checks the target's down and left
																		// neighbours.
																		if((sm._FirstBlock == tempBlock._DownAdjacentBlock && (tempBlock == sm._SecondBlock || BlockEnd == sm._SecondBlock)) || (sm._SecondBlock == tempBlock._DownAdjacentBlock && (tempBlock == sm._FirstBlock || BlockEnd == sm._FirstBlock)))
																		{
																			up2 = 1;
																			
																			bw1 = sm;
																		}
																		
																		if((sm._FirstBlock == tempBlock._LeftAdjacentBlock && (tempBlock == sm._SecondBlock || BlockEnd == sm._SecondBlock)) || (sm._SecondBlock == tempBlock._LeftAdjacentBlock && (tempBlock == sm._FirstBlock || BlockEnd == sm._FirstBlock)))
																		{
																			Low2 = 1;
																			bw2 = sm;
																		}
																		
																		if(up2 == 1 && Low2 == 1)
																		{
																			isStickOn = true;
																			up2 = 0; Low2 = 0;
																			onShakeStick(bw1, tempBlock);
																			onShakeStick(bw2, tempBlock);
																			break;
																		}
																	}
																	
																	else if(InLine[InLine.Count - 1]._LeftDownAdjacentBlock == tempBlock)
																	{
																		
																		// A left-down step checks the target's up and right
																		// neighbours.
																		if((sm._FirstBlock == tempBlock._UpAdjacentBlock && (tempBlock == sm._SecondBlock || BlockEnd == sm._SecondBlock)) || (sm._SecondBlock == tempBlock._UpAdjacentBlock && (tempBlock == sm._FirstBlock || BlockEnd == sm._FirstBlock)))
																		{
																			up3 = 1;

																			bw1 = sm;
																		}
																		
																		if((sm._FirstBlock == tempBlock._RightAdjacentBlock && (tempBlock == sm._SecondBlock || BlockEnd == sm._SecondBlock)) || (sm._SecondBlock == tempBlock._RightAdjacentBlock && (tempBlock == sm._FirstBlock || BlockEnd == sm._FirstBlock)))
																		{
																			Low3 = 1;
																			bw2 = sm;
																		}
																		
																		if(up3 == 1 && Low3 == 1)
																		{
																			isStickOn = true;
																			up3 = 0; Low3 = 0;
																			onShakeStick(bw1, tempBlock);
																			onShakeStick(bw2, tempBlock);
																			break;
																		}
																		
																	}
																	
																	else if(InLine[InLine.Count - 1]._LeftUpperAdjacentBlock == tempBlock)
																	{
																		

																		// A left-up step checks the target's down and right
																		// neighbours.
																		if((sm._FirstBlock == tempBlock._DownAdjacentBlock && (tempBlock == sm._SecondBlock || BlockEnd == sm._SecondBlock)) || (sm._SecondBlock == tempBlock._DownAdjacentBlock && (tempBlock == sm._FirstBlock || BlockEnd == sm._FirstBlock)))
																		{
																			up4 = 1;
																			bw1 = sm;
																			
																		}
																		
																		if((sm._FirstBlock == tempBlock._RightAdjacentBlock && (tempBlock == sm._SecondBlock || BlockEnd == sm._SecondBlock)) || (sm._SecondBlock == tempBlock._RightAdjacentBlock && (tempBlock == sm._FirstBlock || BlockEnd == sm._FirstBlock)))
																		{
																			Low4 = 1;
																			bw2 = sm;
																		}
																		
																		if(up4 == 1 && Low4 == 1)
																		{
																			isStickOn = true;
																			up4 = 0; Low4 = 0;
																			onShakeStick(bw1, tempBlock);
																			onShakeStick(bw2, tempBlock);
																			break;
																		}
																		
																	}
																	
																	
																}
															}
															// Recorded even when no stick was involved, so
															// onShakeStick skips a repeat shake while the
															// pointer stays on this block.
															preMatchBlock = tempBlock;


															// Everything below runs only when no stick blocked
															// the step.
															if (!isStickOn)
															{
																// Once a second kind is active, each further tag
																// "34" joined raises the count that trimming later
																// lowers.
																if(TwoColorblockInLine != null && tempBlock._Candy.tag == "34")
																{						
																	TwoColorblockInLineCnt++;	
																}

																// A tag "34" name must contain both BlockEnd's name
																// and the first chain name. A tag "4" candy is
																// matched by its 7-character prefix instead of its
																// full name.
																if (tempBlock._Candy.tag == "34")
																{
																	if((tempBlock._Candy.name.Contains(BlockEnd._Candy.name) || (BlockEnd._Candy.tag == "4" && tempBlock._Candy.name.Contains(BlockEnd._Candy.name.Substring(0, 7)))) && (tempBlock._Candy.name.Contains(InLine[0]._Candy.name) || (InLine[0]._Candy.tag == "4" && tempBlock._Candy.name.Contains(InLine[0]._Candy.name.Substring(0, 7)))))
																	{
																		// Only the first tag "34" in a chain of two or more
																		// sets up the second kind. Later ones just raise the
																		// count.
																		if (InLine.Count > 1 && TwoColorblockInLine == null)
																		{
																			// For example, if the name splits into parts A and B
																			// and BlockEnd's prefix equals A, B becomes the
																			// second kind and its count becomes 1. Every board
																			// candy whose name contains B is then brought back
																			// to full alpha and becomes selectable.
																			string[] _tempArr = tempBlock._Candy.name.Split(';');
																			ForTwoColorCandyName1.Clear();
																			ForTwoColorCandyName1.AddRange(_tempArr);
																			foreach (string col in _tempArr)
																			{
																				if(col != BlockEnd._Candy.name.Substring(0, 7))
																				{
																					TwoColorblockInLine = col;
																					TwoColorblockInLineCnt++;

																					// Undims the second kind's candies and their extra
																					// renderers, mirroring the dimming done on touch
																					// down.
																					foreach(BlockManager tempSelectedBlock in GamePlay.instance.totalUsebleBlockList)
																					{
																						if(tempSelectedBlock._Candy != null && tempSelectedBlock._Candy.name.Contains(col))
																						{
																							tempSelectedBlock._Candy.transform.GetComponent<tk2dSprite>().color = new Color (1f, 1f, 1f, 1f);
                                                                                            // The collider is re-enabled so the drag linecast
                                                                                            // can now hit candies of the second kind.
                                                                                            tempSelectedBlock._Block.GetComponent<PolygonCollider2D>().enabled = true;
                                                                                            
																							if (tempSelectedBlock._Candy.transform.Find ("soda idle") && tempSelectedBlock._Candy.transform.Find ("soda idle").GetChild (0).GetComponent<SpriteRenderer> () != null)
																								tempSelectedBlock._Candy.transform.Find ("soda idle").GetChild (0).GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);

																							if (tempSelectedBlock._Candy.tag == "12" && ((bool)tempSelectedBlock._Candy.transform.Find("main")))
																							{
																								Color curr_color = tempSelectedBlock._Candy.transform.Find("main").GetComponent<TextMesh>().color;
																							  tempSelectedBlock._Candy.transform.Find("main").GetComponent<TextMesh>().color = new Color(curr_color.r, curr_color.g, curr_color.b, 1f);
																								tempSelectedBlock._Candy.transform.Find("Candy_" + tempSelectedBlock._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe/gift-red-1").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
                                                                                                tempSelectedBlock._Candy.transform.Find("Candy_" + tempSelectedBlock._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe/gift-red-2").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
                                                                                                tempSelectedBlock._Candy.transform.Find("Candy_" + tempSelectedBlock._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe/gift-red-tag").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
																							}


																							if (tempSelectedBlock._Candy.tag == "13") {
																								Transform _Temp = tempSelectedBlock._Candy.transform.Find ("Candy_" + tempSelectedBlock._Candy.name.Substring (6, 1) + "_Blast");
																								if (_Temp != null)
																								if (_Temp.Find ("main") != null) {
																									Color curr_color = _Temp.Find ("main").GetComponent<TextMesh> ().color;
																									_Temp.Find ("main").GetComponent<TextMesh> ().color = new Color (curr_color.r, curr_color.g, curr_color.b, 1f);
																									_Temp.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
																									_Temp.Find ("honey_comb_jarTop_anim_f").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
																								}
																							}
																						}

																					}
																					
																					// Only the first part that differs from BlockEnd's
																					// prefix is used.
																					break;
																				}
																				
																			}
																		}
																	}
																}
																
															// When the second block pairs two tags from
															// powerCandyTagList, the first block's hint is
															// hidden rather than destroyed, and the new block
															// shows the combined hint. Pairs within 1 and 2 show
															// both the "1" and "2" arrows, pairs within 37 and
															// 38 show both diagonal arrows, and mixed pairs show
															// each tag's arrow.
															if(InLine.Count == 1 && powerCandyTagList.Contains(tempBlock._Candy.tag) && powerCandyTagList.Contains(InLine[0]._Candy.tag))
															{
																
																// Hidden, not destroyed, so the hint can be shown
																// again if the chain is trimmed back to one block.
																if (ParticleContainer.Find ("hint_parent_" + InLine[0]._Block.name) != null)
																{
																	DestroyHintParticle (InLine[0], false);
																}
																
																if(InLine[0]._Candy.tag == "1" && tempBlock._Candy.tag == "2" || InLine[0]._Candy.tag == "2" && tempBlock._Candy.tag == "1" || InLine[0]._Candy.tag == "1" && tempBlock._Candy.tag == "1" || InLine[0]._Candy.tag == "2" && tempBlock._Candy.tag == "2")
																{
																	arrow_hint_Anim(tempBlock, tempBlock._Candy.transform, "1");
																	arrow_hint_Anim (tempBlock, tempBlock._Candy.transform, "2");
																}
																else if(InLine[0]._Candy.tag == "37" && tempBlock._Candy.tag == "38" || InLine[0]._Candy.tag == "38" && tempBlock._Candy.tag == "37" || InLine[0]._Candy.tag == "37" && tempBlock._Candy.tag == "37" || InLine[0]._Candy.tag == "38" && tempBlock._Candy.tag == "38")
																{
																	arrow_hint_Anim(tempBlock, tempBlock._Candy.transform, "37");
																	arrow_hint_Anim (tempBlock, tempBlock._Candy.transform, "38");
																}
																else
																{
																	arrow_hint_Anim(tempBlock, tempBlock._Candy.transform, InLine[0]._Candy.tag);
																	arrow_hint_Anim (tempBlock, tempBlock._Candy.transform, tempBlock._Candy.tag);
																}
															}
															else
															{
																// Pairing tag "3" with a tag from powerCandyTagList
																// hides the first hint and shows the arrow pair for
																// that family together with the tag "3" circle hint
																// on the new block.
																if (InLine.Count == 1 && ((powerCandyTagList.Contains(tempBlock._Candy.tag) && InLine[0]._Candy.tag == "3") || (powerCandyTagList.Contains(InLine[0]._Candy.tag) && tempBlock._Candy.tag == "3")))
																 {
																	if (ParticleContainer.Find ("hint_parent_" + InLine[0]._Block.name) != null)
																	{
																		DestroyHintParticle (InLine[0], false);
																	}
																	
																	if (powerCandyTagList.Contains(tempBlock._Candy.tag) && (tempBlock._Candy.tag == "1" || tempBlock._Candy.tag == "2") ||
																		powerCandyTagList.Contains(InLine[0]._Candy.tag) && (InLine[0]._Candy.tag == "1" || InLine[0]._Candy.tag == "2"))
																	{
																		arrow_hint_Anim(tempBlock, tempBlock._Candy.transform, "1");
																		arrow_hint_Anim (tempBlock, tempBlock._Candy.transform, "2");
																	}
	                                                                else if (powerCandyTagList.Contains(tempBlock._Candy.tag) && (tempBlock._Candy.tag == "37" || tempBlock._Candy.tag == "38") ||
	                                                                    powerCandyTagList.Contains(InLine[0]._Candy.tag) && (InLine[0]._Candy.tag == "37" || InLine[0]._Candy.tag == "38"))
	                                                                {
	                                                                    arrow_hint_Anim(tempBlock, tempBlock._Candy.transform, "37");
	                                                                    arrow_hint_Anim (tempBlock, tempBlock._Candy.transform, "38");
	                                                                }
																	onBomb_hint_Anim (tempBlock, tempBlock._Candy.transform, tempBlock._Candy.name.Substring (6, 1));
																}
																else
																{
																// For any other step, the new candy shows only its
																// own hint: an arrow for tags 1, 2, 37 and 38, or
																// the circle hint for tag "3".
																if (tempBlock._Candy.tag == "1" || tempBlock._Candy.tag == "2" || tempBlock._Candy.tag == "37" || tempBlock._Candy.tag == "38")
																	{
																		arrow_hint_Anim(tempBlock, tempBlock._Candy.transform, tempBlock._Candy.tag);
																	}
																	else if (tempBlock._Candy.tag == "3")
																	{
																	onBomb_hint_Anim (tempBlock, tempBlock._Candy.transform, tempBlock._Candy.name.Substring (6, 1));
																	}
																}
															}

															// The newest candy whose tag is not "39" becomes the
															// name that later tag "39" steps are matched
															// against.
															if(!tempBlock._Candy.tag.Equals("39")) {
																spreadPlus = tempBlock._Candy;
															}
															
															// A tag "36" candy takes the last chain candy's
															// 7-character prefix before ",StrawberryCollect".
															// Later prefix and Contains comparisons then treat
															// it as that candy's kind.
															if(tempBlock._Candy.tag == "36")
															{
																tempBlock._Candy.name = InLine[InLine.Count - 1]._Candy.name.Substring(0, 7) + ",StrawberryCollect";
															}
															
															
															// A tag "4" candy takes the previous candy's prefix
															// before ",Chocolate". When the chain starts on a
															// single tag "4", that first candy takes the new
															// candy's prefix instead, so name comparisons for
															// the rest of the chain match either way.
															if(tempBlock._Candy.tag == "4" && InLine.Count > 0)
															{
																tempBlock._Candy.name = InLine[InLine.Count - 1]._Candy.name.Substring(0, 7) + ",Chocolate";
															}
															else if(InLine[0]._Candy.tag == "4" && InLine.Count == 1)
															{
																InLine[InLine.Count - 1]._Candy.name = tempBlock._Candy.name.Substring(0, 7) + ",Chocolate";
															}
															
															// The character at index 6 of the candy name is
															// parsed as its number before the block is added. It
															// selects the DragSprite used for the new link.
															int candyNoLine = int.Parse(tempBlock._Candy.name.Substring(6, 1));
															tempBlock._Candy.GetComponent<Animator>().ResetTrigger("scale_new_stop");
															// The block becomes the chain's new end. The next
															// drag event's linecast starts from it, with its
															// collider disabled.
															InLine.Add(tempBlock);
															selectText.text = InLine.Count.ToString();
                                                            // Same 11-clip cycle as on touch down, keyed by the
                                                            // new chain length.
                                                            GamePlay.instance.PlayClipWithoutDelay(GamePlaySounds.instance.CandyCountSounds[InLine.Count <= 11 ? InLine.Count-1 : (InLine.Count % 11 == 0 ? 10 :  InLine.Count % 11 -1) ]);
                                                            
                                                            if (tempBlock._Candy != null)
																{
																	tempBlock._Candy.GetComponent<Animator>().SetTrigger("scale_new");
																}
															
															// The indicator is hidden, and the candy pulses, for
															// excluded tags, for block types 91 to 93 holding
															// anything but tag "0", and for chains shorter than
															// NoOfMatchStripe. Otherwise the new candy's number
															// chooses the indicator.
															if(CandyNoPowerGenerate.Contains(tempBlock._Candy.tag) || (BlockNoPowerGenerate.Contains(tempBlock._BlockType) && tempBlock._Candy.tag != "0") || InLine.Count < Constants.NoOfMatchStripe)
															{
																powerIndicateFunction ();
																
																iTween.ScaleBy(tempBlock._Candy, iTween.Hash("x", 1.1f, "y", 1.1f, "EaseType", "linear", "loopType", iTween.LoopType.none, "time", GamePlay.TimeDecreaseFactor * 0.2f));
															}
															else
															{

																// For example, a candy number "5" passes "5", and at
																// NoOfMatchBomb that shows PowerIndicate[4].
																Transform tempCandyTrans = tempBlock._Candy.transform;
																string CandyColorNo = tempCandyTrans.name.Substring(6, 1);
																powerIndicateFunction(CandyColorNo);
															}

															
															// Tag "35" and "36" neighbours of the new block play
															// their coin animation.
															InLineAnim.Clear();
															InLineAnim.AddRange(tempBlock._AdjacentBlocks);
															foreach(BlockManager tempAnimBlock in InLineAnim)
															{
																if(tempAnimBlock._Candy != null)
																{
																	if(tempAnimBlock._Candy.tag == "35")
																	{
																		tempAnimBlock._Candy.transform.Find("soda idle/coin_anim_f").GetComponent<Animator>().SetTrigger("CoinAnim");
																	}
																	if(tempAnimBlock._Candy.tag == "36")
																	{
																		tempAnimBlock._Candy.transform.Find("soda idle/gumball_machine").GetComponent<Animator>().SetTrigger("CoinAnim");
																	}
																}
															}
																// Draws the link from the block before last to the
																// new block, in the sprite for this candy's number.
																SetStripeBetweenCandies(candyNoLine);
															}
														}
													}
												}
											}
										}
										else if(CheckingForCage && InLine.IndexOf(tempBlock) > InLine.Count - 4)
										{

											// Backtracking onto a block among the chain's last
											// three entries. Usually this is the block before
											// last, whose collider was re-enabled above, and then
											// the loop runs once and removes only the final entry.
											for(int tempCandyBlockCnt = InLine.IndexOf(tempBlock) + 1; tempCandyBlockCnt < InLine.Count; tempCandyBlockCnt ++)
											{
												if(InLine[tempCandyBlockCnt] != null && InLine[tempCandyBlockCnt]._Candy != null)
												{
													iTween.Stop(InLine[tempCandyBlockCnt]._Candy);
													if(InLine[tempCandyBlockCnt]._Candy.transform.Find("power_indicate") != null)
													{
														Destroy(InLine[tempCandyBlockCnt]._Candy.transform.Find("power_indicate").gameObject);
													}

													for(int tempCandyBlockChildCnt = 0; tempCandyBlockChildCnt < InLine[tempCandyBlockCnt]._Candy.transform.childCount; tempCandyBlockChildCnt ++)
													{
														if (ParticleContainer.Find ("hint_parent_" + InLine[tempCandyBlockCnt]._Block.name) != null)
														{
															DestroyHintParticle (InLine[tempCandyBlockCnt], true);
														}
													}

													// Trimming a tag "34" block lowers the second-kind
													// count with a floor of 0. At 0, board candies named
													// exactly TwoColorblockInLine are dimmed again and
													// the second kind is dropped.
													if(InLine[tempCandyBlockCnt]._Candy != null && InLine[tempCandyBlockCnt]._Candy.tag == "34")
													{
														TwoColorblockInLineCnt--;
														if(TwoColorblockInLineCnt < 0)
														{
															TwoColorblockInLineCnt = 0;
														}
														
														if(TwoColorblockInLineCnt == 0)
														{
															foreach(BlockManager tempSelectedBlock in GamePlay.instance.totalUsebleBlockList)
															{
																if(tempSelectedBlock._Candy != null && tempSelectedBlock._Candy.name == TwoColorblockInLine) {
																	
																	tempSelectedBlock._Candy.transform.GetComponent<tk2dSprite>().color = new Color (1f, 1f, 1f, CandyAlpha);
																	
																	if (tempSelectedBlock._Candy.transform.Find ("soda idle") && tempSelectedBlock._Candy.transform.Find ("soda idle").GetChild (0).GetComponent<SpriteRenderer> () != null)
																		tempSelectedBlock._Candy.transform.Find ("soda idle").GetChild (0).GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, CandyAlpha);

																	if (tempSelectedBlock._Candy.tag == "12" && ((bool)tempSelectedBlock._Candy.transform.Find("main")))
																	{
																		Color curr_color = tempSelectedBlock._Candy.transform.Find("main").GetComponent<TextMesh>().color;
																		tempSelectedBlock._Candy.transform.Find("main").GetComponent<TextMesh>().color = new Color(curr_color.r, curr_color.g, curr_color.b, CandyAlpha);
																		tempSelectedBlock._Candy.transform.Find("Candy_" + tempSelectedBlock._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe/gift-red-1").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, CandyAlpha);
																		tempSelectedBlock._Candy.transform.Find("Candy_" + tempSelectedBlock._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe/gift-red-2").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, CandyAlpha);
																		tempSelectedBlock._Candy.transform.Find("Candy_" + tempSelectedBlock._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe/gift-red-tag").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, CandyAlpha);
																	}
																}
															}
															
															TwoColorblockInLine = null;
														}
													}
													// The trimmed candy is returned to its resting
													// rotation and x/y scale, and its selection
													// animation is stopped.
													InLine[tempCandyBlockCnt]._Candy.transform.localEulerAngles = new Vector3(0, 0, 0);
													InLine[tempCandyBlockCnt]._Candy.transform.localScale = new Vector3(1,1, InLine[tempCandyBlockCnt]._Candy.transform.localScale.z);
													
													InLine[tempCandyBlockCnt]._Candy.GetComponent<Animator>().SetTrigger("scale_new_stop");
												}
												
												// A reference is kept before RemoveAt so the candy
												// can still be moved back to its block afterwards.
												BlockManager tempCandyInBlockManeger = InLine[tempCandyBlockCnt];
												// The trimmed block's collider is re-enabled so the
												// block can be selected again.
												InLine[tempCandyBlockCnt]._Block.GetComponent<PolygonCollider2D>().enabled = true;
												InLine.RemoveAt(tempCandyBlockCnt);
												selectText.text = InLine.Count.ToString();
                                                // The sound index follows the shortened length,
                                                // which is at least 1 here since the block returned
                                                // to stays in the chain.
                                                GamePlay.instance.PlayClipWithoutDelay(GamePlaySounds.instance.CandyCountSounds[InLine.Count <= 11 ? InLine.Count - 1 : (InLine.Count % 11 == 0 ? 10 : InLine.Count % 11 - 1)]);

                                                // The indicator is recomputed for the shortened
                                                // chain, keyed by the block the pointer returned to.
                                                if (CandyNoPowerGenerate.Contains(tempBlock._Candy.tag) || (BlockNoPowerGenerate.Contains(tempBlock._BlockType) && tempBlock._Candy.tag != "0") || InLine.Count < Constants.NoOfMatchStripe)
												{
													powerIndicateFunction ();
												}
												else
												{

													Transform tempCandyTrans = tempBlock._Candy.transform;
													string CandyColorNo = tempCandyTrans.name.Substring(6, 1);
													powerIndicateFunction(CandyColorNo);
												}

												
												// Tweens the trimmed candy back to its block's local
												// x and y at z 0 over 0.2 seconds.
												tempCandyInBlockManeger._Candy.transform.DOLocalMove(new Vector3(tempCandyInBlockManeger._Block.localPosition.x, tempCandyInBlockManeger._Block.localPosition.y, 0f), 0.2F);
										        
												// Removes the newest link and passes the returned-to
												// candy's number minus one. Any value other than 7
												// switches the remaining links back from the rainbow
												// look when the chain falls below NoOfMatchRainbow.
												OnStripeRemove(int.Parse(tempBlock._Candy.name.Substring(6, 1)) - 1);	

												// Back at a single block, the first block's hint,
												// hidden when the second block was added, is shown
												// again.
												if(InLine.Count == 1 && ParticleContainer.Find ("hint_parent_" + InLine[0]._Block.name) != null)	
												{
													DestroyHintParticle (InLine[0], false, true);
												}
											}
										}
									}
								}
							}
						}
			}
		}
	}

	/// <summary>
	/// Shows at most one indicator family for the chain's length, at the block before last, pulled
	/// to z -3. Thresholds are tested from the highest down: rainbow, then the per-number
	/// PowerIndicate entry, then a stripe chosen by the last step's direction.
	/// </summary>
	void powerIndicateFunction(string candyNo = "0")
	{
		// No indicator appears on level 1, for an empty chain, or for chains starting on tag "35".
		if(UserProfile.CurrentLevel > 1 && InLine.Count > 0 && InLine[0]._Candy != null && InLine[0]._Candy.tag != "35")
		{
			// An argument of "0", or a block before last carrying a NoPowerIndicate tag, hides
			// every indicator.
			if(candyNo == "0" || (InLine[InLine.Count - 2]._Candy != null && NoPowerIndicate.Contains(InLine[InLine.Count - 2]._Candy.tag)))
			{
				
				stripeParticle1.gameObject.SetActive(false);
				stripeParticle2.gameObject.SetActive(false);
                stripeParticle37.gameObject.SetActive(false);
                stripeParticle38.gameObject.SetActive(false);
                foreach (Transform tempPowerPrefab in PowerIndicate)
				{
					tempPowerPrefab.gameObject.SetActive(false);
				}
				Rainbow.gameObject.SetActive(false);
				
			}
			else
			{
				positionToSetParticle = InLine[InLine.Count - 2]._Block.position;
				
				positionToSetParticle.y = positionToSetParticle.y + candyInAirValue.y;
				
				positionToSetParticle.z = -3f;
				// Reaching NoOfMatchRainbow shows the rainbow only above level 2. On lower levels
				// everything is hidden, and the rainbow is still moved to the spot.
				if(InLine.Count >= Constants.NoOfMatchRainbow)
				{
					if(UserProfile.CurrentLevel > 2)
					{
						Rainbow.position = positionToSetParticle;
						Rainbow.gameObject.SetActive(true);
						stripeParticle1.gameObject.SetActive(false);
						stripeParticle2.gameObject.SetActive(false);
						stripeParticle37.gameObject.SetActive(false);
						stripeParticle38.gameObject.SetActive(false);
						foreach (Transform tempPowerPrefab in PowerIndicate)
						{
							tempPowerPrefab.gameObject.SetActive(false);
						}
					}
					else
					{
						Rainbow.position = positionToSetParticle;
						Rainbow.gameObject.SetActive(false);
						stripeParticle1.gameObject.SetActive(false);
						stripeParticle2.gameObject.SetActive(false);
						stripeParticle37.gameObject.SetActive(false);
						stripeParticle38.gameObject.SetActive(false);
						foreach (Transform tempPowerPrefab in PowerIndicate)
						{
							tempPowerPrefab.gameObject.SetActive(false);
						}
					}
				}
				else if (InLine.Count >= Constants.NoOfMatchBomb)
				{
					
					
					stripeParticle1.gameObject.SetActive(false);
					stripeParticle2.gameObject.SetActive(false);
                    stripeParticle37.gameObject.SetActive(false);
                    stripeParticle38.gameObject.SetActive(false);
                    Rainbow.gameObject.SetActive(false);
					
					// The candy number is expected to be a digit. For example, "2" selects
					// PowerIndicate[1]. The other PowerIndicate entries are not switched off in
					// this branch.
					int _CandyNo = -1;
					int.TryParse(candyNo, out _CandyNo);
					PowerIndicate[_CandyNo-1].transform.position = positionToSetParticle;
					PowerIndicate[_CandyNo-1].gameObject.SetActive(true);
				}
				else if(InLine.Count >= Constants.NoOfMatchStripe)
				{
					foreach (Transform tempPowerPrefab in PowerIndicate)
					{
						tempPowerPrefab.gameObject.SetActive(false);
					}
					Rainbow.gameObject.SetActive(false);

                    stripeParticle1.gameObject.SetActive(false);
					stripeParticle2.gameObject.SetActive(false);
                    stripeParticle37.gameObject.SetActive(false);
                    stripeParticle38.gameObject.SetActive(false);

                    // The stripe follows the last step's direction. A horizontal step shows
                    // stripeParticle2, a left-down or right-up step shows 38, a left-up or
                    // right-down step shows 37, and any other step, which is vertical, shows
                    // stripeParticle1.
                    if (InLine[InLine.Count - 1]._LeftAdjacentBlock == InLine[InLine.Count - 2] || InLine[InLine.Count - 1]._RightAdjacentBlock == InLine[InLine.Count - 2])
                    {
                        stripeParticle2.transform.position = positionToSetParticle;
                        stripeParticle2.gameObject.SetActive(true);
				    }
                    else if (InLine[InLine.Count - 1]._LeftDownAdjacentBlock == InLine[InLine.Count - 2] || InLine[InLine.Count - 1]._RightUpperAdjacentBlock == InLine[InLine.Count - 2])
                    {
                        stripeParticle38.transform.position = positionToSetParticle;
                        stripeParticle38.gameObject.SetActive(true);
				    }
                    else if (InLine[InLine.Count - 1]._LeftUpperAdjacentBlock == InLine[InLine.Count - 2] || 
                        InLine[InLine.Count - 1]._RightDownAdjacentBlock == InLine[InLine.Count - 2])
                    {
                        stripeParticle37.transform.position = positionToSetParticle;
                        stripeParticle37.gameObject.SetActive(true);
				    }
                    else
                    {
                        stripeParticle1.transform.position = positionToSetParticle;
                        stripeParticle1.gameObject.SetActive(true);
				    }
				}
			}
			
			
		}
	}
	/// <summary>
	/// The number of circle hints created and not yet destroyed. onBomb_hint_Anim caps it at 3, and
	/// destroying a tag "3" candy's hints lowers it, never below 0.
	/// </summary>
	int Bomb_hint_AnimCount = 0;

	/// <summary>
	/// Builds a circle hint over a candy from the "GamePlay/bomb-circle-notation" resource, unless
	/// the block type is 91 to 93, a power is in use, or three hints already exist. Callers pass
	/// the candy number as tag, which selects its tint.
	/// </summary>
	void onBomb_hint_Anim(BlockManager BM, Transform Candy, string tag = "0")
	{
		
		if (!BlockNoPowerGenerate.Contains(BM._BlockType) && !GamePlayUI.instance.isPowerInUse && Bomb_hint_AnimCount < 3)
		{

			Bomb_hint_AnimCount++;

			GameObject obj1 = (GameObject) Instantiate(Resources.Load("GamePlay/bomb-circle-notation"));


			bomb_hint_anim arrow_Anim = obj1.GetComponent<bomb_hint_anim>();


			// Numbers 1 to 7 each set a tint. Any other value keeps the prefab's own colour.
			switch(tag)
			{
				case "1":
					arrow_Anim.ColorToChange = new Color(118F/255F, 249/255F, 1);				
					break;
				case "2":
					arrow_Anim.ColorToChange = new Color(1, 174F/255F, 101/255F);					
					break;
				case "3":
					arrow_Anim.ColorToChange = new Color(186F/255F, 159/255F, 1);					
					break;
				case "4":
					arrow_Anim.ColorToChange = new Color(238F/255F, 1, 77/255F);	
					break;
				case "5":
					arrow_Anim.ColorToChange = new Color(118F/255F, 1, 119/255F);
					break;
				case "6":
					arrow_Anim.ColorToChange = new Color(1, 116F/255F, 116/255F);
					break;
				case "7":
					arrow_Anim.ColorToChange = new Color(249/255F, 141F/255F, 1);
                    break;
                default:
                    break;
			}

			
			// Named after the candy's block so DestroyHintParticle can find it. GetBlockFromCandy
			// must resolve the candy or this throws.
			obj1.name = "hint_parent_" + GamePlay.instance.GetBlockFromCandy(Candy.gameObject)._Block.name;
			obj1.transform.SetParent(ParticleContainer);
			Vector3 tmppos = Candy.transform.position;
			// z -4.21 keeps the hint in front of candies and indicators.
			tmppos.z = -4.21f;
			obj1.transform.position = tmppos;
			obj1.transform.localScale = new Vector3(1, 1, 1);
			obj1.gameObject.SetActive(true);
		}
	}


	/// <summary>
	/// Finds every hint object for a block; arrow pairs and circle hints share one name. With
	/// destroy true it destroys them and lowers the circle count for tag "3" candies; otherwise it
	/// sets their active state to active_status.
	/// </summary>
	void DestroyHintParticle(BlockManager BM, bool destroy, bool active_status = false)
	{
		// Matches are gathered first, so the child enumeration is finished before any object is
		// destroyed or toggled.
		List<Transform> _ListParticles = new List<Transform>();

		foreach (Transform tempSelectedParticle in ParticleContainer)
		{

			if (tempSelectedParticle.name == "hint_parent_" + BM._Block.name)
			{
				_ListParticles.Add(tempSelectedParticle);

			}
		}

		// The count is lowered once per call, not once per object destroyed, and is floored at 0.
		if(destroy)
		{
			if (BM._Candy != null && BM._Candy.tag == "3")
				Bomb_hint_AnimCount--;

			if (Bomb_hint_AnimCount < 0)
				Bomb_hint_AnimCount = 0;

			_ListParticles.ForEach(delegate(Transform o) { Destroy(o.gameObject); });
		}
		else
		{
			_ListParticles.ForEach(delegate(Transform o) { o.gameObject.SetActive(active_status); });
		}
	}


	/// <summary>
	/// Builds an arrow hint over a candy from the "GamePlay/arrow_hint_parent" resource, tinted by
	/// the candy's name number. The tag argument sets the rotation. Nothing is built for block
	/// types 91 to 93 or while a power is in use.
	/// </summary>
	void arrow_hint_Anim(BlockManager BM, Transform Candy, string tag= "0")
	{
		
		if(!BlockNoPowerGenerate.Contains(BM._BlockType) && !GamePlayUI.instance.isPowerInUse)
		{
			// The tint comes from the candy name, not from the tag argument. Two arrows on one
			// candy therefore share colours and differ only in rotation.
			string NoOfCandyColor = Candy.name.Substring (6, 1);
		GameObject obj;

			obj =(GameObject) Instantiate(Resources.Load("GamePlay/arrow_hint_parent"));

			obj.name = "hint_parent_" + GamePlay.instance.GetBlockFromCandy(Candy.gameObject)._Block.name;
		obj.transform.SetParent(ParticleContainer.transform);
		Vector3 tmppos = Candy.transform.position;
		tmppos.z = -4.21f;
		obj.transform.position = tmppos;
		obj.transform.localScale = new Vector3(1,1,1);
		obj.gameObject.SetActive(true);
		arrow_hint_anim arrow_Anim1 = obj.GetComponent<arrow_hint_anim>();
			// Numbers 1 to 7 set both the line colour and the fill colour. Any other value keeps
			// the prefab's colours.
			switch(NoOfCandyColor)
			{
			case "1":
					
				arrow_Anim1.lineColorToChange = new Color (62F/255F,226F/255F,1,158F/255F);
				arrow_Anim1.ColorToChange = new Color (36F/255F,228F/255F,1,60F/255F);
				break;
			case "2":
					
					arrow_Anim1.lineColorToChange = new Color (1,180F/255F,26F/255F,158F/255F);
					arrow_Anim1.ColorToChange = new Color (1, 186F/255F, 36F/255F, 60F/255F); 
				break;
			case "3":

					
					arrow_Anim1.lineColorToChange = new Color (192F/255F,133F/255F,1,158F/255F);
					arrow_Anim1.ColorToChange = new Color (208F/255F,163F/255F,1,60F/255F);
				break;
			case "4":

					arrow_Anim1.lineColorToChange = new Color (1,232F/255F,65F/255F,158F/255F);
					arrow_Anim1.ColorToChange = new Color (1,1,36F/255F,60F/255F);
				break;
			case "5":
					
					arrow_Anim1.lineColorToChange = new Color (82F/255F,1,83F/255F,158F/255F);
					arrow_Anim1.ColorToChange = new Color (71F/255F,1,0,60F/255F);
				break;
			case "6":
					
					arrow_Anim1.lineColorToChange = new Color (1,86F/255F,86F/255F,158F/255F);
					arrow_Anim1.ColorToChange = new Color (1,129F/255F,129F/255F,60F/255F);
				break;
			case "7":
					
					arrow_Anim1.lineColorToChange = new Color (1,73F/255F,224F/255F,158F/255F);
					arrow_Anim1.ColorToChange = new Color (1,251F/255F,252F/255F,60F/255F);
				break;
            default:
                    break;
            }
		// Tag "2" turns the arrow 90 degrees, "37" 45 degrees and "38" -45 degrees. Any other tag
		// keeps the prefab's rotation.
		if(tag == "2")
		{
			obj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90)); 
		}
		else if(tag == "37")
		{
			obj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 45)); 
		}
		else if(tag == "38")
		{
			obj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -45)); 
		}
		}
		
	}

	/// <summary>
	/// Stops the match hint when two blocks of types 42 to 47 with accepted numeric tags are
	/// orthogonally adjacent and no stick joins them. For example, rows 3 and 4 in the same column
	/// qualify, but a diagonal pair never does.
	/// </summary>
	void swipeChecking(BlockManager startBlock, BlockManager endBlock)
	{
		if( endBlock != null && startBlock != null && endBlock._BlockType > 41 && endBlock._BlockType < 48 && startBlock._BlockType > 41 && startBlock._BlockType < 48 &&
		   endBlock._Candy != null && startBlock._Candy != null)
		{
			// The accepted tags are below 10, 12 to 14, and the individually listed values. Both
			// candies must pass the same test.
			if(int.Parse(endBlock._Candy.tag) < 10 ||  int.Parse(endBlock._Candy.tag) == Mathf.Clamp(int.Parse(endBlock._Candy.tag), 12, 14) || 
			   int.Parse(endBlock._Candy.tag) == 16 || int.Parse(endBlock._Candy.tag) == 17 ||
			   int.Parse(endBlock._Candy.tag) == 20 || int.Parse(endBlock._Candy.tag) == 22 || int.Parse(endBlock._Candy.tag) == 19 || int.Parse(endBlock._Candy.tag) == 24 || int.Parse(endBlock._Candy.tag) == 28 || int.Parse(endBlock._Candy.tag) == 29 || int.Parse(endBlock._Candy.tag) == 27 || 
			   int.Parse(endBlock._Candy.tag) == 25 || int.Parse(endBlock._Candy.tag) == 30)
			{
				if(int.Parse(startBlock._Candy.tag) < 10 ||  int.Parse(startBlock._Candy.tag) == Mathf.Clamp(int.Parse(startBlock._Candy.tag), 12, 14) || 
				   int.Parse(startBlock._Candy.tag) == 16 || int.Parse(startBlock._Candy.tag) == 17 || 
				   int.Parse(startBlock._Candy.tag) == 20 || int.Parse(startBlock._Candy.tag) == 22 || int.Parse(startBlock._Candy.tag) == 19 || int.Parse(startBlock._Candy.tag) == 24 || int.Parse(startBlock._Candy.tag) == 28 || int.Parse(startBlock._Candy.tag) == 29 || int.Parse(startBlock._Candy.tag) == 27 || 
				   int.Parse(startBlock._Candy.tag) == 25 || int.Parse(startBlock._Candy.tag) == 30)
				{
					// The two blocks must differ by exactly one row in the same column, or by
					// exactly one column in the same row.
					if(Mathf.Abs(endBlock._RowID - startBlock._RowID) == 1 && endBlock._ColumnID == startBlock._ColumnID ||
					   Mathf.Abs(endBlock._ColumnID - startBlock._ColumnID) == 1 && endBlock._RowID == startBlock._RowID)
					{
						if(startBlock._Candy != null && endBlock._Candy != null && endBlock._Block.GetComponent<PolygonCollider2D>())
						{
							bool isStickOn = false;
							if(GamePlay.instance.isStickUsed)
							{
								foreach(StickManager sm in GamePlay.instance.groupOfStick)
								{
									if((sm._FirstBlock == startBlock && sm._SecondBlock == endBlock) || (sm._FirstBlock == endBlock && sm._SecondBlock == startBlock))
									{	
										isStickOn = true;
										break;
									}
									
									
								}
							}
							if(!isStickOn)
							{
								MatchIndicator.instance.StopHint ();
							}
							
							
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Creates the link object from the block before last to the last block. It picks a rainbow or
	/// number sprite, names it "last|previous", rotates it by the step's direction and grows its x
	/// scale from 0 to 1. Nothing is made for chains shorter than two.
	/// </summary>
	void SetStripeBetweenCandies(int candyNo = 0)
	{ if(InLine != null && InLine.Count > 1 && candyStripesBlocks.FindIndex(o => o.name == InLine[InLine.Count - 1]._Block.name + "|" + InLine[InLine.Count - 2]) == -1)
		{
			
			GameObject candyStripesObject = GameObject.Instantiate(GamePlayUI.instance.PrefabCandyStripe_joint) ;
			// Rainbow links appear only above level 2. A chain longer than NoOfMatchRainbow, or a
			// pair of tag "4" candies, gets a rainbow link; reaching exactly NoOfMatchRainbow also
			// converts every existing link; chains starting on tag "35" are excluded.
			if(UserProfile.CurrentLevel > 2)
			{
				if(InLine.Count > Constants.NoOfMatchRainbow && InLine[0]._Candy.tag != "35" || (InLine.Count == 2 && InLine[0]._Candy.tag == "4" && InLine[1]._Candy.tag == "4"))
				{
                    candyStripesObject.transform.Find("link_rainbow").gameObject.SetActive(true);
                    candyStripesObject.transform.Find("stripe_test_joint").gameObject.SetActive(false);
                }
                else if (UserProfile.CurrentLevel > 2 && InLine.Count == Constants.NoOfMatchRainbow && InLine[0]._Candy.tag != "35")
                {
                    candyStripesObject.transform.Find("link_rainbow").gameObject.SetActive(true);
                    candyStripesObject.transform.Find("stripe_test_joint").gameObject.SetActive(false);
                    setSpriteCandyStripes(7);
                }
                else
                {
                    candyStripesObject.transform.Find("link_rainbow").gameObject.SetActive(false);
                    // candyNo indexes DragSprite from 1. For example, candy number 3 uses
                    // DragSprite[2].
                    candyStripesObject.transform.Find("stripe_test_joint").GetComponent<SpriteRenderer>().sprite = GamePlayUI.instance.DragSprite[candyNo - 1];
                }
            }
            else
            {
                candyStripesObject.transform.Find("link_rainbow").gameObject.SetActive(false);
                candyStripesObject.transform.Find("stripe_test_joint").GetComponent<SpriteRenderer>().sprite = GamePlayUI.instance.DragSprite[candyNo - 1];
            }
            
			// Once help is on screen and finished, links draw at sortingOrder 2.
			if(GamePlayUI.instance.isHelpOnScreen && GamePlayUI.instance.isHelpCompleted)
			{
				candyStripesObject.transform.Find("stripe_test_joint").GetComponent<SpriteRenderer>().sortingOrder = 2;
				candyStripesObject.transform.Find("stripe_test_joint/Particle System").GetComponent<ParticleSystemRenderer>().sortingOrder = 2;
				candyStripesObject.transform.Find("link_rainbow").GetComponent<ParticleSystemRenderer>().sortingOrder = 2;
			}
			// Links are parented under the board's "candyPathContainer", so they move with the
			// board.
			candyStripesObject.transform.SetParent(GameProcess.instance.gameBoard.transform.Find("candyPathContainer").transform);

			Vector3 tempBlockPos = InLine[InLine.Count - 2]._Block.transform.localPosition;
			Vector3 setPos = new Vector3(tempBlockPos.x + candyInAirValue.x, tempBlockPos.y + candyInAirValue.y, tempBlockPos.z);
			
			// The name pairs the two block names, last first, matching the order in which
			// OnStripeRemove pops links.
			candyStripesObject.name = InLine[InLine.Count - 1]._Block.name + "|" + InLine[InLine.Count - 2]._Block.name + string.Empty;
			candyStripesBlocks.Add(candyStripesObject.transform);
			
			// The angle follows the step from the previous block to the last one. A greater row
			// gives negative angles: a greater column gives -45, a smaller column -135 and the
			// same column -90. A smaller row gives 45, 135 or 90, and the same row gives 0 or 180.
			if(InLine[InLine.Count - 1]._RowID > InLine[InLine.Count - 2]._RowID)
			{
				
				if(InLine[InLine.Count - 1]._ColumnID > InLine[InLine.Count - 2]._ColumnID)
				{
					candyStripesObject.transform.eulerAngles = new Vector3(0, 0, -45);
				}
				else if(InLine[InLine.Count - 1]._ColumnID < InLine[InLine.Count - 2]._ColumnID)
				{
					candyStripesObject.transform.eulerAngles = new Vector3(0, 0, -135);
				}
				else
				{
					candyStripesObject.transform.eulerAngles = new Vector3(0, 0, -90);
				}
			}
			else if(InLine[InLine.Count - 1]._RowID < InLine[InLine.Count - 2]._RowID)
			{
				
				if(InLine[InLine.Count - 1]._ColumnID > InLine[InLine.Count - 2]._ColumnID)
				{
					candyStripesObject.transform.eulerAngles = new Vector3(0, 0, 45);
					
					
				}
				else if(InLine[InLine.Count - 1]._ColumnID < InLine[InLine.Count - 2]._ColumnID)
				{
					
					
					candyStripesObject.transform.eulerAngles = new Vector3(0, 0, 135);
				}
				else
				{
					candyStripesObject.transform.eulerAngles = new Vector3(0, 0, 90);
					
				}
			}
			else if(InLine[InLine.Count - 1]._RowID == InLine[InLine.Count - 2]._RowID)
			{
				
				if(InLine[InLine.Count - 1]._ColumnID > InLine[InLine.Count - 2]._ColumnID)
				{
					candyStripesObject.transform.eulerAngles = new Vector3(0, 0, 0);
					
				}
				else if(InLine[InLine.Count - 1]._ColumnID < InLine[InLine.Count - 2]._ColumnID)
				{
					
					candyStripesObject.transform.eulerAngles = new Vector3(0, 0, 180);
					
				}
				
			}
			
			candyStripesObject.SetActive(true);
			
			// Placed at the previous block's local position at z 0, so the x scale growth extends
			// the link from there toward the new block.
			candyStripesObject.transform.localPosition = new Vector3(setPos.x, setPos.y, 0);
			candyStripesObject.transform.localScale = new Vector3(0, 1, 1);
			// Grows to full length over TimeDecreaseFactor * 0.7 seconds.
			iTween.ScaleTo(candyStripesObject, iTween.Hash("x", 1, "time", GamePlay.TimeDecreaseFactor * 0.7f));
			
		}
		
	}
	
	/// <summary>
	/// Destroys and drops the newest link. Below NoOfMatchRainbow it then restyles the remaining
	/// links, where the value 7 means rainbow and any other value means the plain joint.
	/// </summary>
	void OnStripeRemove(int candyNo)
	{
		if(candyStripesBlocks.Count > 0)
		{
			
			Destroy(candyStripesBlocks[candyStripesBlocks.Count - 1].gameObject);
			candyStripesBlocks.RemoveAt(candyStripesBlocks.Count - 1);
			
			if(InLine.Count < Constants.NoOfMatchRainbow)
			{
				
				setSpriteCandyStripes(candyNo);
				
			}
		}
	}
	
	/// <summary>
	/// 7 is the sentinel for the rainbow look. Any other value shows each link's plain joint and
	/// hides its rainbow. The sprite assigned when a link was created is kept.
	/// </summary>
	void setSpriteCandyStripes(int candyNo = 7)
	{
		foreach(Transform stripe in candyStripesBlocks)
		{
			if(candyNo != 7)
			{
				stripe.transform.Find("link_rainbow").gameObject.SetActive(false);
				stripe.transform.Find("stripe_test_joint").gameObject.SetActive(true);
			}
			else
			{
				stripe.transform.Find("link_rainbow").gameObject.SetActive(true);
				stripe.transform.Find("stripe_test_joint").gameObject.SetActive(false);
				
			}
		}
	}
	
	/// <summary>
	/// Destroys every link object and empties the list. Touch up calls it at the end of every
	/// release.
	/// </summary>
	void StripeRemoveAll()
	{
		foreach(Transform stripe in candyStripesBlocks)
		{
			Destroy(stripe.gameObject);
		}
		candyStripesBlocks.Clear();
	}
	
	/// <summary>
	/// With the default true, this empties the chain and hides and resets the counter. With false
	/// it changes nothing.
	/// </summary>
	void ClearInLine(bool InLineClear = true)
	{
		if(InLineClear)
		{
			InLine.Clear();
			CandySelectText.gameObject.SetActive(false);
			selectText.text = "0";
		}
	}

	/// <summary>
	/// Raises DeleteAnimatorsFromblocks only when a handler is attached, since raising an event
	/// with no handlers would throw.
	/// </summary>
	public void InvokeDeleteAnimatorEvent()
	{
		if(DeleteAnimatorsFromblocks != null)
			DeleteAnimatorsFromblocks();
	}
}
