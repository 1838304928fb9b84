/*
 * Runs the whole game session from one scene component: the title screen, world and level menus,
 * level play and the level editor. Awake builds the level data through mapCreator into `worlds`,
 * and every later level load reads from it. Update turns each debounced tap into a raycast and
 * routes it by the name of the object hit, either to bomb placement or to the menu methods. After
 * a blast, Update polls block motion until everything settles, then judges win or loss and stores
 * stars and unlocks in PlayerPrefs. The counters bombCount, currentLevelTotalBombs, bombFired,
 * checkMoving and dialogVisible tie these paths together. The editor writes a typed design to a
 * maps text file, rebuilds `worlds` from it and plays it as world 10.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

/**
*	@file	global.cs
*	@brief	Handles level management
*/
public class global : MonoBehaviour {
	
	public Vector3 point;
	public Camera zoomCamera;
	public Transform starEarnedStars;
	public Transform starEarnedRing;
	public Transform crossHair;
	public Transform bombReady;
	public Transform explosion;
	
	public Transform blockBad;
	public Transform blockGood;
	public Transform blockStone;
	public Transform blockCardboard;
	public Transform blockGlass;
	public Transform blockExplosive;
	public Transform blockMetal;
	public Transform blockCloud;
	
	public Transform bombQueue;
	public Transform bombBasic;
	public Transform bombDmite;
	public Transform bombTNT;
	public Transform bombMolotov;
	public Transform triggerTNT;
	/// <summary>
	/// Tracked from the left Control key in Update; on a level-select button it turns a tap into
	/// resetLevel instead of selectLevel.
	/// </summary>
	public bool controlKeyDown = false;
	/// <summary>
	/// Tracked from the left Shift key in Update; on a level-select button it turns a tap into
	/// deleteLevel, which rewrites the world's map file.
	/// </summary>
	public bool shiftKeyDown = false;
	
	public GameObject starCollectible;
	public Transform blockInventory;
	public Transform explosiveInventory;
	
	public Transform btn_selectLevel;
	public Transform text_levelNumber;
	public Transform text_current_level;
	public Transform levelSelectorPage;
	
	/// <summary>
	/// Radius passed to both OverlapSphere and AddExplosionForce in CreateExplosion. The title
	/// blast uses 2, while levelEditor briefly raises it to 10 for its opening blast.
	/// </summary>
	public float explosionRadius = 2.0f;
	/// <summary>
	/// Impulse strength for every bomb except the molotov (type 4), which uses 5. levelEditor
	/// lowers it to 500, and nothing in this class raises it again.
	/// </summary>
	public float explosionPower = 1000.0f;
	
	public Texture2D myCursor;
	public Texture2D bg1;
	public Texture2D bg2;
	public Texture2D bg3;
	public Transform comic1;
	public Transform comic2;
	public Transform comic3;
	public Texture2D soundOn;
	public Texture2D soundOff;
	
	public Transform miniStar;
	
	/// <summary>
	/// True while a TNT detonator object is on screen. It lets taps through after the last bomb is
	/// used, so the detonator can still be pressed, and it holds off the out-of-bombs loss until
	/// blastTNT clears it.
	/// </summary>
	public bool existsTriggerTNT = false;
	/// <summary>
	/// Set when a dynamite bomb is placed; while true, running out of bombs is not judged a loss.
	/// </summary>
	public bool existsDynamite = false;
	
	/// <summary>
	/// Counts blocks dropped by the title-screen rain, which stops at 110.
	/// </summary>
	public int blocksRained = 0;
	/// <summary>
	/// True from start-up until the first tap breaks up the title screen or the editor is opened.
	/// While true, a tap is handled as the title blast rather than as a bomb.
	/// </summary>
	public bool mainScreen = true;	
	/// <summary>
	/// Held at 1 while loadLevel is still spawning, then replaced by the number of BlockBad-tagged
	/// objects. Update's win test needs it at zero or below.
	/// </summary>
	public int blockBadCount 	= 0;
	/// <summary>
	/// Update treats any value above zero as a loss and requires it below 1 for a win.
	/// </summary>
	public int blockGoodCount	= 0;
	/// <summary>
	/// Number of non-zero bomb slots in the current level, counted by loadLevel; taps place bombs
	/// only while bombCount is below it.
	/// </summary>
	public int currentLevelTotalBombs = 0;
	/// <summary>
	/// The editor holder last tapped; instantiateBlock and instantiateBomb read its position and
	/// its number suffix.
	/// </summary>
	public GameObject levelEditorSelectedBlockHolder;
	/// <summary>
	/// Name of the grid that owns the selected holder. An inventory tap is accepted only when this
	/// matches the inventory's own grid.
	/// </summary>
	public string currentGrid;
	public GameObject currentHolder;
	public AudioSource sndWin;
	public AudioSource sndLose;
	public AudioSource sndBomb;
	public AudioSource sndMolov;
	
	private int line;
	private int column;
	
	/// <summary>
	/// One-based level number in curWorld. It is 0 until a level is chosen, and Update's settle
	/// check only judges a result when it is above 0.
	/// </summary>
	public int curLevel;
	/// <summary>
	/// One-based world number, used as worlds[curWorld - 1] and in PlayerPrefs keys; levels played
	/// from the editor use 10.
	/// </summary>
	public int curWorld;
	/// <summary>
	/// Comic chosen by setBackground for the current world; worldSelectMenu shows it again.
	/// </summary>
	private Transform curComic;
	
	/// <summary>
	/// Set by CreateExplosion and cleared once nothing is moving or a menu opens. While true,
	/// Update keeps running its settle check.
	/// </summary>
	private bool bombFired = false;
	/// <summary>
	/// Time.time after which Update may test block motion again; it is pushed 0.5 s ahead while
	/// blocks still move.
	/// </summary>
	private double checkMoving = 0;
	/// <summary>
	/// True while a menu, dialog or level load is in progress. Bomb taps are taken only when it is
	/// false, or on the title screen.
	/// </summary>
	private bool dialogVisible = false;
	
	/// <summary>
	/// Queue display objects indexed by bomb slot. loadLevel makes 8 entries for 7 slots and leaves
	/// empty slots null.
	/// </summary>
	private GameObject[] aryBombs = new GameObject[0];
	/// <summary>
	/// Bombs used so far in this level, which is also the index of the next entry in bombs and
	/// aryBombs.
	/// </summary>
	public int bombCount = 0;
	public int currentLevelStarsCollected = 0;
	
	/// <summary>
	/// Set by Update for the frame in which an accepted tap began, and read by both routing blocks.
	/// </summary>
	private bool screenTouched=false;
	/// <summary>
	/// Time.time of the last accepted tap; a new tap must come more than 0.5 s later.
	/// </summary>
	private float lastClick = 0.0f;
	private float lastTouchDown = 0.0f;
	/// <summary>
	/// Screen position of the accepted tap; both routing blocks cast their ray from it.
	/// </summary>
	private Vector3 lastTouch;
	private bool fireButtonDown = false;
	/// <summary>
	/// In-level retry and menu buttons, btn_retry2 and btn_menu2, ignore taps until Time.time
	/// passes this value.
	/// </summary>
	private float gameMenuButtonTimeout = 0;
	/// <summary>
	/// Last landscape direction applied to Screen.orientation, so the orientation is only changed
	/// when the device turns.
	/// </summary>
	private DeviceOrientation curOrientation;
	private tutorialScript tutorialScript;
	
	private string blockType = string.Empty;
	private string explosionType = string.Empty;
	/// <summary>
	/// Width and height of the crosshair drawn in OnGUI, in GUI pixels.
	/// </summary>
	private int cursorSizeX = 32;
	private int cursorSizeY = 32;
	/// <summary>
	/// One-based index of the level-select page now shown; levelSelectMenu resets it to 1.
	/// </summary>
	private int levelSelectCurrentPage = 1;
	
	/// <summary>
	/// Level count of each world's map file, indexed by world number. Index 10 is the editor's
	/// file: levelEditorPlay numbers new levels from it, and deleteLevel uses it to know how many
	/// levels to rewrite.
	/// </summary>
	public int[] mapsCount = new int[11];
	
	/// <summary>
	/// List of World objects, world n at index n - 1; each holds a levels list of Level objects
	/// with map, bombs, stars and collectibles.
	/// </summary>
	public ArrayList worlds;
	
	//Level editor data
	public int[,] currentEditorLevelBlocks = new int[5, 7];
	/// <summary>
	/// Editor design: a 5x7 grid of block codes 1-8, where 0 means empty, and bomb codes 1-4 per
	/// slot. levelEditorPlay writes both to the file.
	/// </summary>
	public int[] currentEditorLevelExplosions = new int[8];
	
	/// <summary>
	/// Target of the bomb-queue slide. An x of 99 is never left of the queue, so Update does not
	/// move the queue until useNextBomb sets a real target.
	/// </summary>
	Vector3 newBombPos = new Vector3(99, 99, 99);
	
	// Current level data
	public int[,] map = new int[5, 7];
	/// <summary>
	/// Bomb codes of the loaded level by queue slot, copied from its Level: 1 basic, 2 dynamite, 3
	/// TNT, 4 molotov, 0 empty.
	/// </summary>
	public int[] bombs = new int[7];
	public int[] stars = new int[2];
	/// <summary>
	/// Star collectible positions for the loaded level; loadLevel reads column 0 as x and column 1
	/// as z for each star.
	/// </summary>
	public float[,] collectibles = new float[2, 3];

	private static string gaStudio = "CyreVik";
	private static string gaGameName = "BlockBlastersV1";
	private static string torviroFeedbackEmail = "feedback@studio.example";

	
	/// <summary>
	/// Puts the scene in its title state, restores saved world and audio choices, and builds all
	/// levels before any menu can load one.
	/// </summary>
	private void Awake () {
		// Load worlds
		worlds = new ArrayList();
		
		// Turn off cursor (will use a crosshair instead)
		UnityEngine.Screen.showCursor = false;
		
		curLevel = 0;
		// PlayerPrefs.GetInt returns 0 for a key never stored, so on a first run setBackground(0)
		// picks no background or comic.
		curWorld = PlayerPrefs.GetInt("currentWorld");
		
		// Screen is up
		dialogVisible = true;
		
		aryBombs = new GameObject[0];
		
		bombCount = 0;
		
		// Starts the title-screen block rain, which reschedules itself while mainScreen stays
		// true.
		StartCoroutine(itsRainingBlocks());
		
		mainScreen = true;
		
		// Update reads tutorialPlaying from this component on every bomb tap, so an object named
		// "bg" with tutorialScript must exist.
		tutorialScript = GameObject.Find("bg").GetComponent<tutorialScript>();
		
		// Google Analytics
		// First, if possible, verify that internet is available
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			GoogleAnalyticsHelper.Settings("UA-XXXXXXXX-X","http://www.studio.example");
			logEvent("game", "start", 0);
			logEvent("device", SystemInfo.deviceModel, 0);
		}
		
		// An unset "Audio Status" reads as an empty string, which setAudio treats as "On"; only a
		// stored "Off" starts the game muted.
		setAudio(PlayerPrefs.GetString("Audio Status"));
		
		setBackground(curWorld);
		
		// mapCreator fills the level data that loadLevel and buildLevelSelectorButtons read by
		// world and level index, so this must run before either.
		GameObject.FindGameObjectWithTag("bg").GetComponent<mapCreator>().buildMaps();
		
		screenTouched=false;
		lastClick = 0.0f;
	}
	
	/// <summary>
	/// Worked example: with a 32-pixel cursor and the mouse at (100, 50) on a 480-pixel-high
	/// screen, the texture is drawn at x 84, y 414.
	/// </summary>
	void OnGUI () {
		// The crosshair, centred on the mouse (GUI y runs down the screen).
		GUI.DrawTexture(new Rect(Input.mousePosition.x - cursorSizeX / 2, Screen.height - Input.mousePosition.y - cursorSizeY / 2, cursorSizeX, cursorSizeY), myCursor);
	}
	
	/// <summary>
	/// Each frame: track modifier keys, follow landscape orientation, accept at most one debounced
	/// tap, route it to gameplay or to a menu, run the settle check after a blast, then ease the
	/// bomb queue toward its target.
	/// </summary>
	void Update(){
		if (Input.GetKeyDown(KeyCode.LeftControl)) {
			controlKeyDown = true;
		}
		if (Input.GetKeyUp(KeyCode.LeftControl)) {
			controlKeyDown = false;
		}
		if (Input.GetKeyDown(KeyCode.LeftShift)) {
			shiftKeyDown = true;
		}
		if (Input.GetKeyUp(KeyCode.LeftShift)) {
			shiftKeyDown = false;
		}
		
		// Only the two landscape directions are followed; portrait or flat readings leave the
		// current orientation in place.
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && curOrientation != DeviceOrientation.LandscapeLeft) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			curOrientation = DeviceOrientation.LandscapeLeft;
		} else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && curOrientation != DeviceOrientation.LandscapeRight) {
			Screen.orientation = ScreenOrientation.LandscapeRight;
			curOrientation = DeviceOrientation.LandscapeRight;
		}
		
		foreach(Touch finger in Input.touches)
        {
			// Check to see if any touches have been made.
			// The check is if there is a finger touching the screen.
			// This is why the Input.Touches.length is used as that 
			// represents the number of fingers.
        	if(finger.phase == TouchPhase.Began && Time.time > (lastClick + 0.5f))
			{
				lastTouch = finger.position;
				screenTouched=true;
				lastClick = Time.time;
			} else {
				screenTouched=false;
			}
        }
		
		bool touchHandled = false;
		
		// Shoot Ray from the touch point and determine what the player has touched.
		if (screenTouched) {
			// Gameplay taps are taken when no dialog is up, or on the title screen, and never
			// while a tutorial animation plays.
			if (!dialogVisible || mainScreen) {
				if (!tutorialScript.tutorialPlaying) {
					// The first tap on the title removes the side containers, blasts from the
					// middle of the field with full power (type 0), clears the rain through
					// destroyBlocks and leads to world select.
					if (mainScreen) {
						Object.DestroyImmediate(GameObject.Find("containerLeft"));
						Object.DestroyImmediate(GameObject.Find("containerRight"));
						
						CreateExplosion(new Vector3(5.0f, 1.0f, 0.0f), 0);
						
						explosionRadius = 2.0f;
						
						StartCoroutine(destroyBlocks());
						
						mainScreen = false;
					} else {
						// When bombs are used up, a tap still goes through if a detonator exists,
						// so the TNT can be set off after the last placement.
						if (bombCount < currentLevelTotalBombs || existsTriggerTNT) {
							//Shoot Ray from the touch point and determine what the player has touched.
							RaycastHit hit = new RaycastHit();
							Ray ray = UnityEngine.Camera.main.ScreenPointToRay(lastTouch);
							if (Physics.Raycast(ray,out hit)) {
								string name = hit.transform.name;
								// Buttons and the TNT trigger are never used as bomb targets.
								// Those names are routed to their actions instead, as is any
								// tap once the bombs are used up.
								if (!name.Contains("btn") && !name.Contains("triggerTNT") && bombCount < currentLevelTotalBombs) {
									Vector3 pos = hit.point;
									// Dynamite is placed without exploding here; its own countdown
									// handles the blast, and existsDynamite keeps the loss check
									// waiting.
									if (bombs[bombCount] == 2) {
										Transform newBomb = (Transform)Instantiate(bombDmite, pos, Quaternion.identity);
										existsDynamite = true;
										newBomb.Find("BombDmite").GetComponent<DmiteController>().startCountdown();
										if (!AudioListener.pause) {
											newBomb.Find("BombDmite").audio.Play();
										}
										useNextBomb();
									} else if (bombs[bombCount] == 3) {
										// Placed TNT stays on the field glowing until blastTNT
										// finds it by its bombTNT tag; the detonator is created
										// once, however many TNT are placed.
										Transform newBomb = (Transform)Instantiate(bombTNT, pos, Quaternion.identity);
										newBomb.Find("BombTNT").Find("red_glow").renderer.enabled = true;
										newBomb.Find("BombTNT").Find("red_glow").GetComponent<Animation>().Play();
										if (!AudioListener.pause) {
											newBomb.Find("BombTNT").audio.Play();
										}
										if (!existsTriggerTNT) {
											Instantiate(triggerTNT, new Vector3(9.0f, 2.0f, 0.15f), Quaternion.identity);
											existsTriggerTNT = true;
										}
										useNextBomb();
									} else {
										CreateExplosion(pos, bombs[bombCount]);
										useNextBomb();
									}
								} else if (name == "btn_retry2" && Time.time > gameMenuButtonTimeout) {
									replay(false);
								} else if (name == "btn_menu2" && Time.time > gameMenuButtonTimeout) {
									levelSelectMenu(curWorld);
								} else if (name == "btn_audio") {
									toggleAudio();
								} else if (name == "triggerTNT(Clone)") {
									blastTNT();
								}
							}
						}							
					}
					// Set even when the ray hit nothing useful, so the menu routing below does not
					// also run for a gameplay tap.
					touchHandled = true;
				}	
			} 
		} 
		
		// Menu routing for taps while a dialog or menu is up; the branch is picked by the exact
		// name of the object hit.
		if (screenTouched && !touchHandled) {
			//Shoot Ray from the touch point and determine what the player has touched.
			RaycastHit hit = new RaycastHit();
			Ray ray = UnityEngine.Camera.main.ScreenPointToRay(lastTouch);
			if (Physics.Raycast(ray,out hit)) {
				GameObject obj = hit.transform.gameObject;
				string name = obj.name;
				if (name == "btn_play") {
					// The click animation only plays when audio is on, because it plays through
					// the button's Animation, which may carry sound.
					if (!AudioListener.pause) {
						obj.GetComponent<Animation>().Play("btnClick");
					}
					nextLevel();
				} else if (name == "btn_retry")
				{
					if (!AudioListener.pause) {
						obj.GetComponent<Animation>().Play("btnClick");
					}
					// true here, because this button sits on the results dialog and the dialog
					// must animate out; btn_retry2 passes false.
					replay(true);
				} else if (name == "btn_menu")
				{
					if (!AudioListener.pause) {
						obj.GetComponent<Animation>().Play("btnClick");
					}
					levelSelectMenu(curWorld);
				} else if (name == "btn_selectLevel(Clone)") {
					if (controlKeyDown) {
						resetLevel(obj.GetComponent<levelSelectButtons>().getLevel());
					} else if (shiftKeyDown) {
						deleteLevel(obj.GetComponent<levelSelectButtons>().getLevel(), curWorld);
					} else {
						selectLevel(obj.GetComponent<levelSelectButtons>().getLevel());
					}
				} else if (name == "btn_retry2" && Time.time > gameMenuButtonTimeout) {
					replay(false);
				} else if (name == "btn_menu2" && Time.time > gameMenuButtonTimeout) {
					levelSelectMenu(curWorld);
				} else if (name == "btn_levelEditor") {
					levelEditor();
				} else if (name.StartsWith("blockHolder")) { 
					obj.transform.Find("blockHolderSelected").renderer.enabled = true;
					if (currentHolder != null) {
						currentHolder.transform.Find("blockHolderSelected").renderer.enabled = false;
					}
					currentGrid = obj.transform.parent.name;
					levelEditorSelectedBlockHolder = obj;
					currentHolder = obj;
				} else if (name == "btn_levelEditorPlay") {
					levelEditorPlay();
				} else if (name == "btn_nextLevelPage") {
					levelSelectNextPage();
				} else if (name == "btn_previousLevelPage") {
					levelSelectPreviousPage();
				} else if (name == "btn_audio") {
					toggleAudio();
				} else if (name == "btn_settings_close") {
					GameObject.Find("DialogSettings").GetComponent<Animation>().Play("dialog_out");
				} else if (name == "worldSelect1") {
					PlayerPrefs.SetInt("currentWorld", 1);
					setBackground(1);
					this.curWorld = 1;
					this.levelSelectMenu(1);
				} else if (name == "worldSelect2") {
					setBackground(2);
					PlayerPrefs.SetInt("currentWorld", 2);
					this.curWorld = 2;
					this.levelSelectMenu(2);
				} else if (name == "worldSelect3") {
					setBackground(3);
					PlayerPrefs.SetInt("currentWorld", 3);
					curWorld = 3;
					levelSelectMenu(3);
				} else if (name == "btn_back") {
					worldSelectMenu();
				} else if (name == "btn_feedback_good") {
					Application.OpenURL("mailto:%20?subject=Block%20Blasters%20-%20Check%20it%20Out!&body=I've%20been%20playing%20Block%20Blasters%20and%20it's%20a%20lot%20of%20fun!%20%20Check%20it%20out!%20http%3A%2F%2Fwww.studio.example%2Fblockblasters");
				} else if (name == "btn_feedback_bad") {
					Application.OpenURL("mailto:" + torviroFeedbackEmail + "?subject=Block%20Blasters%20-%20Feedback");
				} else if (name == "triggerTNT(Clone)") {
					blastTNT();
				} else if (name == "btn_ad_close") {
					toggleBuyGameGraphic("hide");
				} else if (name == "btn_ad_buy") {
					toggleBuyGameGraphic("hide");
					Application.OpenURL("http://itunes.com/apps/extreme-road-trip-2");
				} else if (name == "btn_reset") {
					PlayerPrefs.DeleteAll();
				} else if (obj.transform.parent != null && obj.transform.parent.name.StartsWith("BlockInventory") && currentGrid == "blockHolderGrid") {
					// An inventory item goes into the selected holder of its own grid.
					instantiateBlock(name);
				} else if (obj.transform.parent != null && obj.transform.parent.name.StartsWith("ExplosionInventory") && currentGrid == "explosionHolderGrid") {
					instantiateBomb(name);
				}
			}				
		}
		
		// Check to learn if last bomb has finished 
		if (bombFired == true && Time.time > checkMoving) {
			GameObject[] badBlocks = GameObject.FindGameObjectsWithTag("BlockBad");
			bool stillMoving = false;
			for (int i=0; i < badBlocks.Length; i++) {
				if (badBlocks[i].rigidbody.velocity.sqrMagnitude > 0.01f 
						|| badBlocks[i].rigidbody.angularVelocity.sqrMagnitude > 0.01f) {
					stillMoving = true;
					break;
				}
			}
			// Only BlockBad and BlockGood tags are checked, so other block types still moving do
			// not delay the result.
			GameObject[] goodBlocks = GameObject.FindGameObjectsWithTag("BlockGood");
			for (int x=0; x < goodBlocks.Length; x++) {
				if (goodBlocks[x].rigidbody.velocity.sqrMagnitude > 0.01f 
						|| goodBlocks[x].rigidbody.angularVelocity.sqrMagnitude > 0.01f) {
					stillMoving = true;
					break;
				}
			}
			// On the title screen curLevel is 0, so the check keeps rescheduling itself without
			// reaching a result.
			if (stillMoving == false && curLevel>0) {
				// nothing is moving
				bombFired = false;
				// Win: no bad blocks remain and the good-block count is still zero.
				if (blockBadCount <= 0 && blockGoodCount < 1) {
					//win!
					GameObject.Find("btn_retry2").transform.position = new Vector3(0.28f, 1.0f, 10.0f);
					GameObject.Find("btn_menu2").transform.position = new Vector3(0.28f, 1.0f, 10.0f);
					clearTutorialText();
					GameObject.Find("Star1").transform.Find("On").renderer.enabled = false;
					GameObject.Find("Star2").transform.Find("On").renderer.enabled = false;
					GameObject.Find("Star3").transform.Find("On").renderer.enabled = false;
					
					// Only the improvement is added to the world total. Example: a stored record
					// of 1 and a new result of 3 add 2 to "1 Stars".
					if (currentLevelStarsCollected > PlayerPrefs.GetInt("Level "+curWorld+"-"+curLevel)) {
						PlayerPrefs.SetInt(curWorld+" Stars", PlayerPrefs.GetInt(curWorld+" Stars")+(currentLevelStarsCollected-PlayerPrefs.GetInt("Level "+curWorld+"-"+curLevel)));
					}
					
					// The level's stored record only moves up; the star display then plays for the
					// stars earned this run.
					if (currentLevelStarsCollected == 3) {
						if (PlayerPrefs.GetInt("Level "+curWorld+"-"+curLevel) < 3 || PlayerPrefs.GetInt("Level "+curWorld+"-"+curLevel) <= 0) {
							PlayerPrefs.SetInt("Level "+curWorld+"-"+curLevel, 3);
						}
						logEvent("level_"+curWorld+"-"+curLevel, "win", 3);
						StartCoroutine(showStars(3));
					}  else if (currentLevelStarsCollected == 2) {
						if (PlayerPrefs.GetInt("Level "+curWorld+"-"+curLevel) < 2 || PlayerPrefs.GetInt("Level "+curWorld+"-"+curLevel) <= 0) {
							PlayerPrefs.SetInt("Level "+curWorld+"-"+curLevel, 2);
						}
						logEvent("level_"+curWorld+"-"+curLevel, "win", 2);
						StartCoroutine(showStars(2));
					} else if (currentLevelStarsCollected == 1) {
						if (PlayerPrefs.GetInt("Level "+curWorld+"-"+curLevel) < 1 || PlayerPrefs.GetInt("Level "+curWorld+"-"+curLevel) <= 0) {
							PlayerPrefs.SetInt("Level "+curWorld+"-"+curLevel, 1);
						}
						logEvent("level_"+curWorld+"-"+curLevel, "win", 1);
						StartCoroutine(showStars(1));
					}
					
					// Beating level 24 of world 1 or 2 unlocks level 1 of the next world; any
					// other win unlocks the next level of the same world.
					if (curLevel == 24 && (curWorld==1 || curWorld==2)) {
						PlayerPrefs.SetInt("LevelUnlocked "+(curWorld+1)+"-1", 1);
					} else {
						PlayerPrefs.SetInt("LevelUnlocked "+curWorld+"-"+(curLevel+1), 1);
					}
					
					GameObject.Find("dialog_txt_win").renderer.enabled = true;
					GameObject.Find("dialog_txt_again").renderer.enabled = false;
					GameObject.Find("btn_play").renderer.enabled = true;
					GameObject.Find("btn_play").collider.enabled = true;
					GameObject.Find("Dialog").GetComponent<Animation>().Play("dialog_in");
					if (!AudioListener.pause) {
						sndWin.Play();
					}
					dialogVisible = true;
				} else if ((bombCount == currentLevelTotalBombs && !existsDynamite && !existsTriggerTNT) || blockGoodCount > 0)
				{
					// out of bombs
					// retry mission dialog
					if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
						logEvent("level_"+curWorld+"-"+curLevel, "lose", 0);
					}
					clearTutorialText();
					GameObject.Find("dialog_txt_win").renderer.enabled = false;
					GameObject.Find("dialog_txt_again").renderer.enabled = true;
					// Next is offered on a loss only if the following level was already unlocked
					// by an earlier win.
					if (PlayerPrefs.GetInt("LevelUnlocked "+curWorld+"-"+(curLevel+1)) > 0) {
						GameObject.Find("btn_play").renderer.enabled = true;
						GameObject.Find("btn_play").collider.enabled = true;
					} else {
						GameObject.Find("btn_play").renderer.enabled = false;
						GameObject.Find("btn_play").collider.enabled = false;
					}
					GameObject.Find("Star1").transform.Find("On").renderer.enabled = false;
					GameObject.Find("Star2").transform.Find("On").renderer.enabled = false;
					GameObject.Find("Star3").transform.Find("On").renderer.enabled = false;
					GameObject.Find("Star1").transform.Find("On").animation["starAppear"].time = 0.0f;
					GameObject.Find("Star2").transform.Find("On").animation["starAppear"].time = 0.0f;
					GameObject.Find("Star3").transform.Find("On").animation["starAppear"].time = 0.0f;
					GameObject.Find("Dialog").GetComponent<Animation>().Play("dialog_in");
					if (!AudioListener.pause) {
						sndLose.Play();
					}
					dialogVisible = true;
				} else {
					gameMenuButtonTimeout = Time.time + 2.0f;
					
					if (aryBombs[bombCount] != null) {
						aryBombs[bombCount].GetComponentInChildren<Renderer>().material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
					}
				}
			} else {
				checkMoving = Time.time + 0.5;
			}
		}
			
		// The queue slides left by 10% of the remaining gap each frame. Example: from x 0 toward
		// -1.02, the first frame reaches -0.102. It stops moving once the target is no longer to
		// its left.
		if (newBombPos.x < bombQueue.transform.position.x) {
		   	 bombQueue.transform.position = Vector3.Lerp( bombQueue.transform.position, newBombPos, .1f);
		}
	}
	
	/// <summary>
	/// Applies an impulse to every rigidbody within explosionRadius of the point, spawns the blast
	/// effect, and arms Update's settle check. The bomb code changes strength, sound and fire.
	/// </summary>
	public void CreateExplosion(Vector3 explosionPos, int bomb) {
		// A molotov (type 4) is a gentle push.
		float power = (bomb == 4) ? 5.0f : explosionPower;
		if (!AudioListener.pause) {
			if (bomb == 4) {
				sndMolov.Play();
			} else {
				audio.pitch = Random.value + 0.5f;
		        // Pitch and volume both receive the same random value, from 0.7 to 2.0; the camera
		        // shake only plays when audio is on.
		        audio.volume = audio.pitch = Random.value * 1.3f + 0.7f;
				audio.Play();
				GameObject.FindWithTag("MainCamera").GetComponent<Animation>().Play("camShakeSmall");
			}
		}
	    //This finds all Colliders in the nearby area
	    Collider[] colliders = Physics.OverlapSphere(explosionPos, explosionRadius);
		
		// The visual effect object is removed one second after it appears.
		Transform expTran = (Transform)Instantiate(explosion, explosionPos, Quaternion.identity);
		Destroy(expTran.gameObject, 1.0f);
		
		//This checks to see if any of the colliders in the array have Rigidbodies. If so, an explosion
		//force is applied to them; cardboard blocks hit by a molotov catch fire.
	    foreach (Collider collider in colliders) 
		{
			if (collider) {
				if (collider.rigidbody) {
					
					// A molotov sets cardboard blocks alight through their cardboard component
					// before the small push is applied.
					if (collider.name.Contains("Block Cardboard") && bomb == 4) {
						collider.GetComponent<cardboard>().flameOn();
					}
									
					collider.rigidbody.AddExplosionForce(power, explosionPos, explosionRadius, 0, ForceMode.Impulse);
				}
			}
	    }
		// Marks a blast as fired and delays the first motion check by 0.5 s, giving the impulse
		// time to set blocks moving.
		checkMoving = Time.time + 0.5;
		bombFired = true;
	}
	
	/// <summary>
	/// Consumes the front queue slot: hides its renderers, destroys it, counts the bomb, and sets
	/// the queue's slide target one slot spacing (1.02) further left. It expects
	/// aryBombs[bombCount] to hold the slot being used.
	/// </summary>
	public void useNextBomb() {
		Renderer[] renderComponents = aryBombs[bombCount].GetComponentsInChildren<Renderer>();
		for(int i = 0; i < renderComponents.Length; i++) {
	         renderComponents[i].enabled = false;
		}
		
		Object.DestroyImmediate(aryBombs[bombCount]);
		
		// Start a count down before they can check for win or lose
		gameMenuButtonTimeout = Time.time + 2.0f;
		bombCount++;
		newBombPos = bombQueue.transform.position;
		newBombPos.x = newBombPos.x - 1.02f;
	}
	
	/// <summary>
	/// Coroutine that resets per-level state, spawns blocks and stars from the Level at
	/// worlds[world - 1].levels[level - 1], then lays the bomb queue out 0.2 s per slot. Play opens
	/// only at the end, when dialogVisible goes false.
	/// </summary>
	IEnumerator loadLevel(int level, int world) {
		// reposition feedback buttons
		GameObject.Find("btn_feedback_good").transform.position = new Vector3(6.8f,3.0f,-1.6f);
		GameObject.Find("btn_feedback_bad").transform.position = new Vector3(7.8f,3.0f,-1.6f);
		
		/***** SETUP LEVEL *****/
		gameMenuButtonTimeout = Time.time + 1.0f;
		
		newBombPos = new Vector3(99, 99, 99);
		
		PlayerPrefs.SetInt("CurrentLevel", level);
		text_current_level.GetComponent<textScripts>().showTextAndRemove("Level " + level);
		
		// A non-zero placeholder until the real BlockBad count is taken after spawning.
		blockBadCount = 1;
		blockGoodCount = 0;
		
		currentLevelStarsCollected = 0;
		existsTriggerTNT = false;
		existsDynamite = false;
		currentLevelTotalBombs = 0;
		bombCount = 0;
		
		// Old queue objects are destroyed before the array is replaced, since nothing else holds
		// them.
		foreach (GameObject myBomb in aryBombs) {
			if (myBomb != null) {
				Object.DestroyImmediate(myBomb);
			}
		}
		aryBombs = new GameObject[8];

		GameObject.Find("btn_audio").transform.position = new Vector3(0.28f, 3.0f, 6.8f);
		
		GameObject.Find("Star1").transform.Find("On").renderer.enabled = false;
		GameObject.Find("Star1").transform.Find("On").renderer.material.SetColor("_TintColor", Color.clear);
		GameObject.Find("Star2").transform.Find("On").renderer.enabled = false;
		GameObject.Find("Star2").transform.Find("On").renderer.material.SetColor("_TintColor", Color.clear);
		GameObject.Find("Star3").transform.Find("On").renderer.enabled = false;
		GameObject.Find("Star3").transform.Find("On").renderer.material.SetColor("_TintColor", Color.clear);
		
		// A local copy shadowing the map field; only this level's grid is read.
		int[,] map = (((World) worlds[(world - 1)]).levels[(level - 1)] as Level).map;
		
		// Create blocks
		for (int i = 0; i < 5; i++) {
			for (int j = 0; j < 7; j++) {
				int blockType = map[i,j];
				// Grid to world position. Cell (row 0, col 0) lands at x 1.96, z 4.55; cell (row
				// 4, col 6) at x 7.24, z 1.31. Row 0 is farthest back and columns are 0.88 apart.
				float posX = 4.6f + ((j - 3) * 0.88f);
				float posZ = 0.5f + ((5 - i) * 0.81f);
				float posY = 1.0f;
				// 1 = Bad
				if (blockType == 1) {
					Instantiate(blockBad, new Vector3(posX, posY, posZ), Quaternion.identity);
				// 2 = Good
				} else if (blockType == 2) {
					Instantiate(blockGood, new Vector3(posX, posY, posZ), Quaternion.identity);
				// 3 = Stone
				} else if (blockType == 3) {
					Instantiate(blockStone, new Vector3(posX, posY, posZ), Quaternion.identity);
				// 4 = Cardboard
				} else if (blockType == 4) {
					Instantiate(blockCardboard, new Vector3(posX, posY, posZ), Quaternion.identity);
				// 5 = Glass
				} else if (blockType == 5) {
					Instantiate(blockGlass, new Vector3(posX, posY, posZ), Quaternion.identity);
				// 6 = Explosive
				} else if (blockType == 6) {
					Instantiate(blockExplosive, new Vector3(posX, posY, posZ), Quaternion.identity);
				// 7 = Metal
				} else if (blockType == 7) {
					Instantiate(blockMetal, new Vector3(posX, posY, posZ), Quaternion.identity);
				// 8 = Cloud
				} else if (blockType == 8) {
					// Cloud blocks start 0.5 higher than the other types.
					Instantiate(blockCloud, new Vector3(posX, posY+0.5f, posZ), Quaternion.identity);
					
				}
			}
		}
		
		// Create stars
		this.collectibles = (((World) worlds[(world - 1)]).levels[(level - 1)] as Level).collectibles;
		for (int i = 0; i < 3; i++) {
			float xAxisCollectible = this.collectibles[i,0];
			float zAxisCollectible = this.collectibles[i,1];
			Instantiate(starCollectible, new Vector3(xAxisCollectible, 2.0f, zAxisCollectible), Quaternion.identity);
		}
		
		
		// Tutorial overrides
		if (world == 1 && level == 1 && PlayerPrefs.GetInt("Level 1-1") <= 0) {
			GameObject.Find("LevelInstructions1-1").transform.renderer.enabled = true;
			GameObject.Find("LevelInstructions1-2").transform.renderer.enabled = true;
			GameObject.FindGameObjectWithTag("bg").GetComponent<tutorialScript>().playTutorial(1,1);
		} else if (world == 1 && level == 2 && PlayerPrefs.GetInt("Level 1-2") <= 0) {
			GameObject.Find("LevelInstructions7-1").GetComponent<TextMesh>().text = "Blast directly on a block";
			GameObject.Find("LevelInstructions7-2").GetComponent<TextMesh>().text = "to pin it to the screen.";
			GameObject.Find("LevelInstructions7-1").transform.renderer.enabled = true;
			GameObject.Find("LevelInstructions7-2").transform.renderer.enabled = true;
			GameObject.FindGameObjectWithTag("bg").GetComponent<tutorialScript>().playTutorial(1,2);
		} else if (world == 1 && level == 4 && PlayerPrefs.GetInt("Level 1-4") <= 0) {
			GameObject.Find("LevelInstructions2-1").transform.renderer.enabled = true;
			GameObject.Find("LevelInstructions2-2").transform.renderer.enabled = true;
			GameObject.FindGameObjectWithTag("bg").GetComponent<tutorialScript>().playTutorial(1,4);
		} else if (world == 1 && level == 8 && PlayerPrefs.GetInt("Level 1-8") <= 0) {
			GameObject.Find("LevelInstructions3-1").transform.renderer.enabled = true;
			GameObject.Find("LevelInstructions3-2").transform.renderer.enabled = true;
			GameObject.FindGameObjectWithTag("bg").GetComponent<tutorialScript>().playTutorial(1,3);
		} else if (world == 1 && level == 17 && PlayerPrefs.GetInt("Level 1-17") <= 0) {
			GameObject.Find("LevelInstructions4-1").transform.renderer.enabled = true;
			GameObject.Find("LevelInstructions4-2").transform.renderer.enabled = true;
		} else if (world == 2 && level == 22 && PlayerPrefs.GetInt("Level 2-22") <= 0) {
			GameObject.Find("LevelInstructions5-1").transform.renderer.enabled = true;
			GameObject.Find("LevelInstructions5-2").transform.renderer.enabled = true;
		} else if (world == 3 && level == 8 && PlayerPrefs.GetInt("Level 3-8") <= 0) {
			GameObject.Find("LevelInstructions6-1").transform.renderer.enabled = true;
			GameObject.Find("LevelInstructions6-2").transform.renderer.enabled = true;
		} else if (world == 3 && level == 4 && PlayerPrefs.GetInt("Level 3-4") <= 0) {
			GameObject.Find("LevelInstructions8-1").transform.renderer.enabled = true;
			GameObject.Find("LevelInstructions8-2").transform.renderer.enabled = true;
		}
		
		/***** END SETUP LEVEL *****/
		
		/***** START LEVEL EFFECTS *****/
		
		// Give time for the buttons to appear before beginning to check if the level is completed.
		gameMenuButtonTimeout = Time.time + 2.0f;
		
		// Move bombQueue to original position
		Vector3 pos = bombQueue.transform.position;
		pos.x = 0;
		bombQueue.transform.position = pos;
		
		bombs = (((World) worlds[(world - 1)]).levels[(level - 1)] as Level).bombs;
		
		// Create bombs
		for (int j = 0; j < 7; j++) {
			int bombType = bombs[j];
			float posX = 1.8f + ( j * 1.02f);
			float posZ = 0.5f;
			float posY = 1.0f;
			GameObject tmpBomb = null;
			if (bombType == 1) {
				currentLevelTotalBombs ++;
				Transform tmpBombTrans = (Transform)Instantiate(bombBasic, new Vector3(posX, posY, posZ), Quaternion.identity);
		        tmpBomb = tmpBombTrans.gameObject;
				tmpBomb.transform.parent = bombQueue;
				aryBombs[j] = tmpBomb;
			} else if (bombType == 2) {
				currentLevelTotalBombs ++;
				Transform tmpBombTrans = (Transform)Instantiate(bombDmite, new Vector3(posX, posY, posZ), Quaternion.identity);
		        tmpBomb = tmpBombTrans.gameObject;
				tmpBomb.transform.parent = bombQueue;
				aryBombs[j] = tmpBomb;
			} else if (bombType == 3) {
				currentLevelTotalBombs ++;
				Transform tmpBombTrans = (Transform)Instantiate(bombTNT, new Vector3(posX, posY, posZ), Quaternion.identity);
		        tmpBomb = tmpBombTrans.gameObject;
				tmpBomb.transform.parent = bombQueue;
				// Queue TNT must not be found by blastTNT's tag search; only TNT placed on the
				// field keeps the bombTNT tag.
				tmpBomb.tag = "Untagged"; // must set to untagged in order to not register triggerTNT
				aryBombs[j] = tmpBomb;
			} else if (bombType == 4) {
				currentLevelTotalBombs ++;
				Transform tmpBombTrans = (Transform)Instantiate(bombMolotov, new Vector3(posX, posY, posZ), Quaternion.identity);
		        tmpBomb = tmpBombTrans.gameObject;
				tmpBomb.transform.parent = bombQueue;
				aryBombs[j] = tmpBomb;
			}
			// Slot 0 gets its _Color set, while later slots get _TintColor, the same tint Update
			// re-applies to the next bomb.
			if (j > 0) {
				if (tmpBomb != null && tmpBomb.GetComponentInChildren<Renderer>() != null) {
					tmpBomb.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
				}
			} else {
				tmpBomb.GetComponentInChildren<Renderer>().material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 0.5f));
			}
			yield return new WaitForSeconds(0.2f);
		}
		
		// Counted after all blocks exist; the bombs loop above yields, so any spawn-time changes
		// have had frames to settle.
		blockBadCount = GameObject.FindGameObjectsWithTag("BlockBad").Length;
		blockGoodCount = 0;
		
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			logEvent("level_"+curWorld+"-"+curLevel, "start", 0);
		}
		/***** END LEVEL EFFECTS *****/
		
		// close dialog
		dialogVisible = false;
	}
	
	/// <summary>
	/// Returns to the world-select screen from anywhere. It parks in-level buttons, sweeps the
	/// scene by name to destroy play objects and hide menu items, lights world star badges from
	/// saved totals, and brings the world container and comic into view.
	/// </summary>
	public void worldSelectMenu() {
		GameObject.Find("btn_retry2").transform.position = new Vector3(0.28f, 2.0f, 10.0f);
		GameObject.Find("btn_menu2").transform.position = new Vector3(0.28f, 2.0f, 10.0f);
		GameObject.Find("btn_audio").transform.position = new Vector3(0.28f, 3.0f, 6.8f);
		GameObject.Find("btn_back").transform.position = new Vector3(2.3f, 3.0f, -1.4f);
		// Feedback buttons appear only once level 1-5 has been unlocked.
		if (PlayerPrefs.GetInt("LevelUnlocked 1-5") > 0) {
			GameObject.Find("btn_feedback_good").transform.position = new Vector3(1.0f, 3.0f, -0.4f);
			GameObject.Find("btn_feedback_bad").transform.position = new Vector3(7.3f, 3.0f, -0.4f);
		}
		
		if (curComic != null) {
			curComic.gameObject.renderer.enabled = true;
		}
		
		dialogVisible = true;
		bombFired = false;
		
		//Remove all bricks before creating a new set
		GameObject[] objects = (GameObject[]) Object.FindSceneObjectsOfType(typeof(GameObject)); // Unity-iPhone doesn't support the shortcut "as" so you need to do the full cast
		for (int i = 0; i < objects.Length; i++) {
			GameObject obj = objects[i];
			// A child destroyed with its parent earlier in the loop reads as null.
			if (obj == null) continue;
			// Destroy blocks
			if (obj.name.IndexOf("Block") == 0 || obj.name.StartsWith("levelSelectPage")) {
				Object.DestroyImmediate(obj);
			}
			// Destroy all bombs
			else if (obj.name.IndexOf("Bomb") == 0) {
				Object.DestroyImmediate(obj);
			} 
			
			// Hide level selector dialog
			else if (obj.name.IndexOf("Dialog") == 0 && obj.transform.position.z < 5.0f) {
				obj.GetComponent<Animation>().Play("dialog_out");
			}
			
			// Hide level selector icons
			else if (obj.name.IndexOf("btn_retry2") == 0) {
				obj.transform.position = new Vector3(0.28f, 2.0f, 10.0f);
			}
			else if (obj.name.IndexOf("btn_menu2") == 0) {
				obj.transform.position = new Vector3(0.28f, 2.0f, 10.0f);
			}
			else if (obj.name.IndexOf("btn_levelEditor") == 0) {
				obj.transform.renderer.enabled = false;
			}
			else if (obj.name.IndexOf("btn_levelEditorPlay") == 0) {
				obj.transform.renderer.enabled = false;
			}
			else if (obj.name.IndexOf("LevelInstructions") == 0) {
				obj.transform.renderer.enabled = false;
			}
			
			
			// Stars
			else if (obj.name.Equals("Star1-1") && PlayerPrefs.GetInt("1 Stars") >= 24) {
				obj.transform.Find("On").renderer.enabled = true;
				obj.transform.Find("On").renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			else if (obj.name.Equals("Star1-2") && PlayerPrefs.GetInt("1 Stars") >= 48) {
				obj.transform.Find("On").renderer.enabled = true;
				obj.transform.Find("On").renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			else if (obj.name.Equals("Star1-3") && PlayerPrefs.GetInt("1 Stars") >= 72) {
				obj.transform.Find("On").renderer.enabled = true;
				obj.transform.Find("On").renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			else if (obj.name.Equals("Star2-1") && PlayerPrefs.GetInt("2 Stars") >= 24) {
				obj.transform.Find("On").renderer.enabled = true;
				obj.transform.Find("On").renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			else if (obj.name.Equals("Star2-2") && PlayerPrefs.GetInt("2 Stars") >= 48) {
				obj.transform.Find("On").renderer.enabled = true;
				obj.transform.Find("On").renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			else if (obj.name.Equals("Star2-3") && PlayerPrefs.GetInt("2 Stars") >= 72) {
				obj.transform.Find("On").renderer.enabled = true;
				obj.transform.Find("On").renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			else if (obj.name.Equals("Star3-1") && PlayerPrefs.GetInt("3 Stars") >= 24) {
				obj.transform.Find("On").renderer.enabled = true;
				obj.transform.Find("On").renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			else if (obj.name.Equals("Star3-2") && PlayerPrefs.GetInt("3 Stars") >= 48) {
				obj.transform.Find("On").renderer.enabled = true;
				obj.transform.Find("On").renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			else if (obj.name.Equals("Star3-3") && PlayerPrefs.GetInt("3 Stars") >= 72) {
				obj.transform.Find("On").renderer.enabled = true;
				obj.transform.Find("On").renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			
			// Hide pager icons
			else if (obj.name.IndexOf("btn_previousLevelPage") == 0) {
				obj.transform.renderer.enabled = false;
			}
			else if (obj.name.IndexOf("btn_nextLevelPage") == 0) {
				obj.transform.renderer.enabled = false;
				obj.collider.enabled = false;
			}
			
			else if (obj.name.IndexOf("triggerTNT") == 0) {
				Object.DestroyImmediate(obj);
			}
			
			else if (obj.name.IndexOf("BombTNT") == 0) {
				Object.DestroyImmediate(obj);
			}
			
			// Destroy collectibles
			else if (obj.name.IndexOf("starCollectible") == 0) {
				Object.DestroyImmediate(obj);
			}
			
			else if (obj.name.IndexOf("touchCircle") == 0) {
				obj.transform.renderer.enabled = false;
			}
		}
		
		// World 1 stats appear after level 1-2 unlocks; worlds 2 and 3 also become tappable, and
		// lose their grey cover, once their level 1 unlocks.
		if (PlayerPrefs.GetInt("LevelUnlocked 1-2") > 0) {
			GameObject.FindGameObjectWithTag("worldOneStars").renderer.enabled = true;
			GameObject.FindGameObjectWithTag("worldOneStars").GetComponent<TextMesh>().text = PlayerPrefs.GetInt("1 Stars").ToString()+"/72";
			GameObject.Find("Star1-1").renderer.enabled = true;
			GameObject.Find("Star1-2").renderer.enabled = true;
			GameObject.Find("Star1-3").renderer.enabled = true;
		}
		if (PlayerPrefs.GetInt("LevelUnlocked 2-1") > 0) {
			GameObject.FindGameObjectWithTag("worldTwoStars").renderer.enabled = true;
			GameObject.FindGameObjectWithTag("worldTwoStars").GetComponent<TextMesh>().text = PlayerPrefs.GetInt("2 Stars").ToString()+"/72";
			GameObject.Find("Star2-1").renderer.enabled = true;
			GameObject.Find("Star2-2").renderer.enabled = true;
			GameObject.Find("Star2-3").renderer.enabled = true;
			GameObject.Find("worldSelect2").collider.enabled = true;
			GameObject.Find("worldSelect2_bw").renderer.enabled = false;
		}
		if (PlayerPrefs.GetInt("LevelUnlocked 3-1") > 0) {
			GameObject.FindGameObjectWithTag("worldThreeStars").renderer.enabled = true;
			GameObject.FindGameObjectWithTag("worldThreeStars").GetComponent<TextMesh>().text = PlayerPrefs.GetInt("3 Stars").ToString()+"/72";
			GameObject.Find("Star3-1").renderer.enabled = true;
			GameObject.Find("Star3-2").renderer.enabled = true;
			GameObject.Find("Star3-3").renderer.enabled = true;
			GameObject.Find("worldSelect3").collider.enabled = true;
			GameObject.Find("worldSelect3_bw").renderer.enabled = false;
		}
		
		GameObject.FindGameObjectWithTag("worldSelectContainer").transform.position = new Vector3(4.43f, 1.0f, 4f);
		
		// Only comic1 to comic3 exist, so for world 10 GameObject.Find returns null and
		// toggleComic does nothing.
		toggleComic("comic"+curWorld, "show");
	}
	
	// Displays Level Selection menu
	public void levelSelectMenu(int world) {
		this.levelSelectCurrentPage = 1;
		
		// Move away the world select container which has the background
		GameObject.FindGameObjectWithTag("worldSelectContainer").transform.position = new Vector3(17.0f, 1.0f, 4.7f);
		
		// Move up the back button
		GameObject.Find("btn_back").transform.position = new Vector3(2.3f, 3.0f, 1.3f);
		
		GameObject.Find("btn_retry2").transform.position = new Vector3(0.28f, 2.0f, 10.0f);
		GameObject.Find("btn_menu2").transform.position = new Vector3(0.28f, 2.0f, 10.0f);
		// reposition feedback buttons
		GameObject.Find("btn_feedback_good").transform.position = new Vector3(6.8f,3.0f,-1.6f);
		GameObject.Find("btn_feedback_bad").transform.position = new Vector3(7.8f,3.0f,-1.6f);
		comic1.gameObject.renderer.enabled = false;
		comic2.gameObject.renderer.enabled = false;
		comic3.gameObject.renderer.enabled = false;
		
		GameObject.Find("btn_audio").transform.position = new Vector3(0.28f, 3.0f, 6.8f);
		
		//Remove all bricks before creating a new set
		GameObject[] objects = (GameObject[]) Object.FindSceneObjectsOfType(typeof(GameObject)); // Unity-iPhone doesn't support the shortcut "as" so you need to do the full cast
		for (int i = 0; i < objects.Length; i++) {
			GameObject obj = objects[i];
			// A child destroyed with its parent earlier in the loop reads as null.
			if (obj == null) continue;
			// Destroy blocks
			if (obj.name.IndexOf("Block") == 0 || obj.name.StartsWith("levelSelectPage")) {
				Object.DestroyImmediate(obj);
			}
			// Destroy all bombs
			else if (obj.name.IndexOf("Bomb") == 0) {
				Object.DestroyImmediate(obj);
			} 
			// Hide level selector dialog
			else if (obj.name.IndexOf("Dialog") == 0 && obj.transform.position.z < 5.0f) {
				obj.GetComponent<Animation>().Play("dialog_out");
			}
			// Hide level selector icons
			else if (obj.name.IndexOf("btn_retry2") == 0) {
				obj.transform.position = new Vector3(0.28f, 2.0f, 10.0f);
			}
			else if (obj.name.IndexOf("btn_menu2") == 0) {
				obj.transform.position = new Vector3(0.28f, 2.0f, 10.0f);
			}
			
			// Show next page icon
			else if (obj.name.IndexOf("btn_nextLevelPage") == 0) {
				obj.transform.renderer.enabled = true;
				obj.collider.enabled = true;
			}
			
			// Hide editor icons
			else if (obj.name.IndexOf("btn_levelEditor") == 0) {
				obj.transform.renderer.enabled = false;
			}
			else if (obj.name.IndexOf("btn_levelEditorPlay") == 0) {
				obj.transform.renderer.enabled = false;
			}
			
			// Hide tutorial text
			else if (obj.name.IndexOf("LevelInstructions") == 0) {
				obj.transform.renderer.enabled = false;
			}
			
			else if (obj.name.IndexOf("triggerTNT") == 0) {
				Object.DestroyImmediate(obj);
			}
			
			else if (obj.name.IndexOf("BombTNT") == 0) {
				Object.DestroyImmediate(obj);
			}
			
			else if (obj.name.IndexOf("Level Text") == 0) {
				obj.transform.renderer.enabled = false;
			}
			
			// Destroy collectibles
			else if (obj.name.IndexOf("starCollectible") == 0) {
				Object.DestroyImmediate(obj);
			}
			
			else if (obj.name.IndexOf("touchCircle") == 0) {
				obj.transform.renderer.enabled = false;
			}
		}
		
		dialogVisible = true;
		bombFired = false;
		
		buildLevelSelectorButtons(world);
	}
	
	// Replay current level
	public void replay(bool showDialog) {
		// Remove all bricks before creating a new set
		GameObject[] objects = (GameObject[]) Object.FindSceneObjectsOfType(typeof(GameObject));// Unity-iPhone doesn't support the shortcut "as" so you need to do the full cast
		for (int i = 0; i < objects.Length; i++) {
			GameObject obj = objects[i];
			// A child destroyed with its parent earlier in the loop reads as null.
			if (obj == null) continue;
			// Destroy blocks
			if (obj.name.IndexOf("Block") == 0) {
				Object.DestroyImmediate(obj);
			}
			// Hide the dialog if requested
			else if (obj.name == "Dialog" && showDialog) {
				obj.GetComponent<Animation>().Play("dialog_out");
			}
			else if (obj.name.IndexOf("triggerTNT") == 0) {
				Object.DestroyImmediate(obj);
			}
			
			else if (obj.name.IndexOf("BombTNT") == 0) {
				Object.DestroyImmediate(obj);
			}
			
			else if (obj.name.IndexOf("BombDmite") == 0) {
				Object.DestroyImmediate(obj);
			}
			
			// Destroy collectibles
			else if (obj.name.IndexOf("starCollectible") == 0) {
				Object.DestroyImmediate(obj);
			}
		}
		
		dialogVisible = true;
		bombFired = false;
		StartCoroutine(loadLevel(curLevel, curWorld));
	}
	
	// Load next level
	public void nextLevel() {
		// Remove all bricks before creating a new set
		GameObject[] objects = (GameObject[]) Object.FindSceneObjectsOfType(typeof(GameObject));
	// Unity-iPhone doesn't support the shortcut "as" so you need to do the full cast
		for (int i = 0; i < objects.Length; i++) {
			GameObject obj = objects[i];
			// A child destroyed with its parent earlier in the loop reads as null.
			if (obj == null) continue;
			// Destroy blocks
			if (obj.name.IndexOf("Block") == 0) {
				Object.DestroyImmediate(obj);
			}
			// Destroy all bombs
			else if (obj.name.IndexOf("Bomb") == 0) {
				Object.DestroyImmediate(obj);
			} 
			
			// Hide level selector dialog
			else if (obj.name.IndexOf("Dialog") == 0 && obj.transform.position.z < 5.0f) {
				obj.GetComponent<Animation>().Play("dialog_out");
			}
			
			// Hide level selector icons
			else if (obj.name.IndexOf("btn_previousLevelPage") == 0) {
				obj.transform.renderer.enabled = false;
			}
			else if (obj.name.IndexOf("btn_nextLevelPage") == 0) {
				obj.transform.renderer.enabled = false;
				obj.collider.enabled = false;
			}
			else if (obj.name.IndexOf("triggerTNT") == 0) {
				Object.DestroyImmediate(obj);
			}
			
			// Destroy collectibles
			else if (obj.name.IndexOf("starCollectible") == 0) {
				Object.DestroyImmediate(obj);
			}
		}
		
		dialogVisible = true;
		bombFired = false;
		checkMoving = Time.time + 2;
		
		if (curLevel >= 24) {
			worldSelectMenu();
			toggleBuyGameGraphic("show");
		} else {
			curLevel++;
			StartCoroutine(loadLevel(curLevel, curWorld));
		}
	}
	
	
	
	/**
	* STUFF TO DISPLAY STARS WHEN SOMEONE EARNS THEM
	**/
	private IEnumerator showStars(int stars) {
		GameObject.Find("Star1").transform.Find("On").renderer.enabled = false;
		GameObject.Find("Star2").transform.Find("On").renderer.enabled = false;
		GameObject.Find("Star3").transform.Find("On").renderer.enabled = false;
		GameObject.Find("Star1").transform.Find("On").animation["starAppear"].time = 0.0f;
		GameObject.Find("Star2").transform.Find("On").animation["starAppear"].time = 0.0f;
		GameObject.Find("Star3").transform.Find("On").animation["starAppear"].time = 0.0f;
		yield return new WaitForSeconds(1f);
		if (stars == 3) {
			showStar(1);
			yield return new WaitForSeconds(0.4f);
			showStar(2);
			yield return new WaitForSeconds(0.4f);
			showStar(3);
		} else if (stars == 2) {
			showStar(1);
			yield return new WaitForSeconds(0.4f);
			showStar(2);
		} else {
			showStar(1);
		}		
	}
	
	/// <summary>
	/// Lights result star n with its sound and animation, and spawns a burst and ring offset 0.64
	/// in x and z that are removed after one second.
	/// </summary>
	private void showStar(int star) {
		if (!AudioListener.pause) {
			GameObject.Find("Star"+star).transform.Find("On").audio.Play();
		}
		GameObject.Find("Star"+star).transform.Find("On").renderer.enabled = true;
		GameObject.Find("Star"+star).transform.Find("On").renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
		GameObject.Find("Star"+star).transform.Find("On").GetComponent<Animation>().Play("starAppear");
		
		// create explosion
		Vector3 pos = GameObject.Find("Star"+star).transform.position;
	
		Transform starTran = (Transform)Instantiate(starEarnedStars, new Vector3(pos.x+0.64f, pos.y, pos.z+0.64f), Quaternion.identity);
		Transform ringTran = (Transform)Instantiate(starEarnedRing, new Vector3(pos.x+0.64f, pos.y, pos.z+0.64f), Quaternion.identity);
		Destroy(starTran.gameObject, 1.0f);
		Destroy(ringTran.gameObject, 1.0f);
	}
	
	// BUTTONS
	
	// Builds level selector buttons
	private void buildLevelSelectorButtons(int world) {
		int numOfMaps = ((World) worlds[world - 1]).levels.Count;
		GameObject btn;
		
		Transform pageTrans = (Transform)Instantiate(levelSelectorPage, new Vector3(0,0,0), Quaternion.identity);
		int pageCount = 1;
		pageTrans.name = "levelSelectPage"+pageCount;
		
		// Local variables used to position buttons
		float xPos = 2.28f;
		float xPosDefault = xPos;
		float textXAxis = 0.32f;
		float posY = 2.0f;
		float posZ = 5.7f;
		
		// Create buttons and attach to page transform
		int level = 1;
		// Example: levels 1-4 run along z 5.7 at x 2.28, 3.78, 5.28, 6.78; level 5 starts a new
		// row at z 3.7; level 13 opens page 2 back at z 5.7.
		for (; level <= numOfMaps; level++) {
			Transform btnTrans = (Transform)Instantiate(btn_selectLevel, new Vector3(xPos,posY,posZ), Quaternion.identity);
			btnTrans.parent = pageTrans;
			btn = btnTrans.gameObject;

			// Level 1 is always open. Open levels show three mini stars lit up to their stored
			// record; locked ones lose their collider and have their record reset to 0.
			if (PlayerPrefs.GetInt("LevelUnlocked "+world+"-"+level) > 0 || level == 1) {
				btnTrans.Find("btn_selectLevelLocked").renderer.enabled = false;
				text_levelNumber.renderer.enabled = true;
				
				Transform mS = (Transform)Instantiate(miniStar, new Vector3(xPos-0.1f,posY+1f,posZ-0.2f), Quaternion.identity);
				mS.parent = btnTrans;
				if (PlayerPrefs.GetInt("Level "+world+"-"+level) < 1) {
					mS.Find("On").renderer.enabled = false;
				}
				mS = (Transform)Instantiate(miniStar, new Vector3(xPos+0.3f,posY+1f,posZ-0.2f), Quaternion.identity);
				mS.parent = btnTrans;
				if (PlayerPrefs.GetInt("Level "+world+"-"+level) < 2) {
					mS.Find("On").renderer.enabled = false;
				}
				mS = (Transform)Instantiate(miniStar, new Vector3(xPos+0.7f,posY+1f,posZ-0.2f), Quaternion.identity);
				mS.parent = btnTrans;
				if (PlayerPrefs.GetInt("Level "+world+"-"+level) < 3) {
					mS.Find("On").renderer.enabled = false;
				}
			} else {
				text_levelNumber.renderer.enabled = false;
				PlayerPrefs.SetInt("Level "+world+"-"+level, 0);
				btn.collider.enabled = false;
			}
			
			// The prefab's text and renderer flag are set before cloning, so each number clone
			// inherits the right digits and visibility.
			text_levelNumber.GetComponent<TextMesh>().text = "" + level;
			Transform textTrans = (Transform)Instantiate(text_levelNumber, new Vector3(xPos+textXAxis,3.0f,posZ+1.1f), Quaternion.Euler(90, 0f, 0f));
			textTrans.parent = btnTrans;
			
			btn.GetComponent<levelSelectButtons>().setLevel(level);
			
			// Make position adjustments
			if (level == 9) {
				textXAxis = 0.13f;
			}
			xPos += 1.5f;
			if (level % 4 == 0) {
				posZ -= 2;
				xPos = xPosDefault;
			}
			if (level % 12 == 0) {
				pageCount++;
				
				// Close page
				if (level > 13) {
					pageTrans.position = new Vector3(11f, 0f, 0f);
				}
				
				// New page
				pageTrans = (Transform)Instantiate(levelSelectorPage, new Vector3(0,0,0), Quaternion.identity);
				pageTrans.name = "levelSelectPage"+pageCount;
				
				// Reset positions
				posZ = 5.7f;
			}
		}
		
		// The last page, even an empty one made right after a 12th level, is parked off view when
		// more than 12 levels were laid out.
		if (level > 12) {
			pageTrans.position = new Vector3(11f, 0f, 0f);
		}
	}
	
	// Selects a level - called from button use
	public void selectLevel(int level) {
		GameObject[] objects = (GameObject[]) Object.FindSceneObjectsOfType(typeof(GameObject));// Unity-iPhone doesn't support the shortcut "as" so you need to do the full cast
		for (int i = 0; i < objects.Length; i++) {
			GameObject obj = objects[i];
			// A child destroyed with its parent earlier in the loop reads as null.
			if (obj == null) continue;
			// Destroy blocks
			if (obj.name.IndexOf("Block") == 0 || obj.name.StartsWith("levelSelectPage")) {
				Object.DestroyImmediate(obj);
			}
			
			// Leave the dialog alone, hide level selector icons
			else {
				if (obj.name == "Dialog") {
					continue;
				} else if (obj.name.IndexOf("btn_previousLevelPage") == 0) {
					obj.transform.renderer.enabled = false;
				} else if (obj.name.IndexOf("btn_nextLevelPage") == 0) {
					obj.transform.renderer.enabled = false;
					obj.collider.enabled = false;
				} else if (obj.name.IndexOf("btn_back") == 0) {
					obj.transform.position = new Vector3(1.5f, 3.0f, 0);
				} else if (obj.name.IndexOf("triggerTNT") == 0) {
					Object.DestroyImmediate(obj);
				} else if (obj.name.IndexOf("BombTNT") == 0) {
					Object.DestroyImmediate(obj);
				} else if (obj.name.IndexOf("starCollectible") == 0) {
					Object.DestroyImmediate(obj);
				}
			}
		}
		
		dialogVisible = true;
		bombFired = false;
		checkMoving = Time.time + 2;
		curLevel = level;
		StartCoroutine(loadLevel(curLevel, curWorld));
	}
	
	// clear any progress
	public void resetLevel(int level) {
		PlayerPrefs.SetInt("Level "+curWorld+"-"+level, 0);
	}
	
	// TITLE SCREEN BLOCK RAIN
	private IEnumerator itsRainingBlocks() {
	    int rndmNum = Random.Range(1, 20);
		Transform newBlock;
		if (rndmNum == 5 || rndmNum == 6 || rndmNum == 7 || rndmNum == 8) {
			newBlock = (Transform)Instantiate(blockGood, new Vector3(Random.Range(1f, 9.7f), 1.0f, 10.0f), Quaternion.identity);
		} else if (rndmNum == 10) {
			newBlock = (Transform)Instantiate(blockExplosive, new Vector3(Random.Range(1f, 9.7f), 1.0f, 10.0f), Quaternion.identity);
		}else {
			newBlock = (Transform)Instantiate(blockBad, new Vector3(Random.Range(1f, 9.7f), 1.0f, 10.0f), Quaternion.identity);
		}
		newBlock.Rotate(0f, Random.Range(0, 360), 0f);
		blocksRained ++;
		yield return new WaitForSeconds(0.5f);
		if (blocksRained < 110 && mainScreen) {
			StartCoroutine(itsRainingBlocks());
		}
	}
	
	/// <summary>
	/// Removes title texts at once, lets the title blast play for 0.5 s, then destroys every block
	/// and bomb and opens world select.
	/// </summary>
	private IEnumerator destroyBlocks() {
		if (mainScreen) {	
			Object.DestroyImmediate(GameObject.Find("GameTitle"));
			Object.DestroyImmediate(GameObject.Find("Instruction Text"));
			Object.DestroyImmediate(GameObject.Find("Copyright Text"));
		}
		
		yield return new WaitForSeconds(0.5f);
		
		GameObject[] objects = (GameObject[]) Object.FindSceneObjectsOfType(typeof(GameObject));
		// Unity-iPhone doesn't support the shortcut "as" so you need to do the full cast
		
		for (int i = 0; i < objects.Length; i++) {
			GameObject obj = objects[i];
			// Destroy blocks
			if (obj != null && obj.name.IndexOf("Block") == 0) {
				Object.DestroyImmediate(obj);
			}
			// Destroy all bombs
			else if (obj != null && obj.name.IndexOf("Bomb") == 0) {
				Object.DestroyImmediate(obj);
			}
		}
		
		worldSelectMenu();
	}
	
	/// <summary>
	/// Opens the level editor. From the title it first blasts the scene apart with radius 10, then
	/// sets power 500 and radius 2. It clears play objects, brings both holder grids into view,
	/// empties the design arrays and spawns the block and bomb inventories.
	/// </summary>
	public void levelEditor() {
		if (mainScreen) {
			explosionPower = 1000.0f;
			explosionRadius = 10.0f;
			
			Object.DestroyImmediate(GameObject.Find("containerLeft"));
			Object.DestroyImmediate(GameObject.Find("containerRight"));
			
			GameObject.Find("BlockGoodTitle").GetComponent<Rigidbody>().isKinematic = false;
			GameObject.Find("BlockBadTitle").GetComponent<Rigidbody>().isKinematic = false;
			GameObject.Find("BlockBadTitle").GetComponent<BoxCollider>().isTrigger = false;
			GameObject.Find("BlockGoodTitle").GetComponent<BoxCollider>().isTrigger = false;
			
			CreateExplosion(new Vector3(5.0f, 1.0f, 0.0f), 0);
			
			explosionPower = 500.0f;
			explosionRadius = 2.0f;
			
			mainScreen = false;
			
			Object.DestroyImmediate(GameObject.Find("GameTitle"));
			Object.DestroyImmediate(GameObject.Find("Instruction Text"));
		}
		
		GameObject[] objects = (GameObject[]) Object.FindSceneObjectsOfType(typeof(GameObject));// Unity-iPhone doesn't support the shortcut "as" so you need to do the full cast
		for (int i = 0; i < objects.Length; i++) {
			GameObject obj = objects[i];
			if (obj != null) {
				// Destroy blocks
				if (obj.name.IndexOf("Block") == 0) {
					Object.DestroyImmediate(obj);
				}
				// Destroy all bombs
				else if (obj.name.IndexOf("Bomb") == 0) {
					Object.DestroyImmediate(obj);
				} 
				
				// Hide level selector dialog
				else if (obj.name.IndexOf("Dialog") == 0 && obj.transform.position.z < 5.0f) {
					obj.GetComponent<Animation>().Play("dialog_out");
				}
				
				// Hide level selector icons
				else if (obj.name.IndexOf("btn_retry2") == 0) {
					obj.transform.position = new Vector3(0.28f, 2.0f, 10.0f);
				}
				else if (obj.name.IndexOf("btn_menu2") == 0) {
					obj.transform.position = new Vector3(0.28f, 2.0f, 10.0f);
				}
				
				else if (obj.name == "blockHolderGrid") {
					obj.transform.position = new Vector3(4.67f, 2.0f, 20.26f);
				}
				
				// Move blocks where player can drag and drop them on to the screen
				else if (obj.name == "explosionHolderGrid") {
					obj.transform.position = new Vector3(3.42f, 2.0f, 1.42f);
				} 
				
				// Destroy collectibles
				else if (obj.name.IndexOf("starCollectible") == 0) {
					Object.DestroyImmediate(obj);
				}
			}
		}
		
		// Each design starts empty.
		currentEditorLevelBlocks = new int[5, 7];
		currentEditorLevelExplosions = new int[8];
		Instantiate(blockInventory, new Vector3(6.86f, 3.0f, 4.83f), Quaternion.identity);
		Instantiate(explosiveInventory, new Vector3(6.59f, 3f, 3.17f), Quaternion.identity);
		
		dialogVisible = true;
		bombFired = false;
		checkMoving = Time.time + 2;
	}
	
	/// <summary>
	/// Places a preview block on the selected holder and records its code in the design. Example:
	/// holder "blockHolder12" with id "Block Glass(Clone)" sets row 1, column 5 to code 5. An
	/// unknown id gives code 0 and the cell is left as it was.
	/// </summary>
	public void instantiateBlock(string id) {
		if (levelEditorSelectedBlockHolder != null) {
			float posX = levelEditorSelectedBlockHolder.transform.position.x;
			float posY = 1f;
			float posZ = levelEditorSelectedBlockHolder.transform.position.z;
			// The holder's number is row * 7 + column; the type is the code that loadLevel reads.
			int cell = int.Parse(levelEditorSelectedBlockHolder.name.Substring("blockHolder".Length));
			int type = System.Array.IndexOf(new string[] {"Block Bad(Clone)", "Block Good(Clone)", "Block Stone(Clone)", "Block Cardboard(Clone)", "Block Glass(Clone)", "Block Explosive(Clone)", "Block Metal(Clone)", "Block Cloud(Clone)"}, id) + 1;
			if (type > 0) currentEditorLevelBlocks[cell / 7, cell % 7] = type;
			if (id == "Block Bad(Clone)") { //block1
				Transform blockTrans = (Transform)Instantiate(blockBad, new Vector3(posX-0.03f, posY, posZ), Quaternion.identity);
				// Gravity is off so the preview block stays on its holder instead of falling.
				blockTrans.GetComponent<Rigidbody>().useGravity = false;
			}
			else if (id == "Block Good(Clone)") { //block2
				Transform blockTrans = (Transform)Instantiate(blockGood, new Vector3(posX-0.04f, posY, posZ), Quaternion.identity);
				blockTrans.GetComponent<Rigidbody>().useGravity = false;
			} else if (id == "Block Explosive(Clone)") {
				Transform blockTrans = (Transform)Instantiate(blockExplosive, new Vector3(posX-0.03f, posY, posZ-0.03f), Quaternion.identity);
				blockTrans.GetComponent<Rigidbody>().useGravity = false;
			} else if (id == "Block Glass(Clone)") {
				Transform blockTrans = (Transform)Instantiate(blockGlass, new Vector3(posX-0.03f, posY, posZ), Quaternion.identity);
				blockTrans.GetComponent<Rigidbody>().useGravity = false;
			} else if (id == "Block Cardboard(Clone)") {
				Transform blockTrans = (Transform)Instantiate(blockCardboard, new Vector3(posX-0.03f, posY, posZ), Quaternion.identity);
				blockTrans.GetComponent<Rigidbody>().useGravity = false;
			} else if (id == "Block Metal(Clone)") {
				Transform blockTrans = (Transform)Instantiate(blockMetal, new Vector3(posX-0.04f, posY, posZ), Quaternion.identity);
				blockTrans.GetComponent<Rigidbody>().useGravity = false;
			} else if (id == "Block Stone(Clone)") {
				Transform blockTrans = (Transform)Instantiate(blockStone, new Vector3(posX-0.03f, posY, posZ), Quaternion.identity);
				blockTrans.GetComponent<Rigidbody>().useGravity = false;
			} else if (id == "Block Cloud(Clone)") {
				Transform blockTrans = (Transform)Instantiate(blockCloud, new Vector3(posX-0.03f, posY, posZ), Quaternion.identity);
				blockTrans.GetComponent<Rigidbody>().useGravity = false;
			}
		}
	}
	
	/// <summary>
	/// Records a bomb code for the holder's slot and places a preview bomb offset 0.4 in x and z.
	/// Codes follow list order: BombBasic 1 to BombMolotov 4, the same codes loadLevel reads.
	/// </summary>
	public void instantiateBomb(string id) {
		if (levelEditorSelectedBlockHolder != null) {
			float posX = levelEditorSelectedBlockHolder.transform.position.x;
			float posY = 1f;
			float posZ = levelEditorSelectedBlockHolder.transform.position.z;
			// The holder's number is the bomb slot.
			int slot = int.Parse(levelEditorSelectedBlockHolder.name.Substring("blockHolder".Length));
			int type = System.Array.IndexOf(new string[] {"BombBasic", "BombDmite", "BombTNT", "BombMolotov"}, id) + 1;
			if (type > 0) currentEditorLevelExplosions[slot] = type;
			if (id == "BombBasic") {
				Instantiate(bombBasic, new Vector3(posX+0.4f, posY, posZ+0.4f), Quaternion.identity);
			}
			else if (id == "BombDmite") {
				Instantiate(bombDmite, new Vector3(posX+0.4f, posY, posZ+0.4f), Quaternion.identity);
			} else if (id == "BombTNT") {
				Instantiate(bombTNT, new Vector3(posX+0.4f, posY, posZ+0.4f), Quaternion.identity);
			} else if (id == "BombMolotov") {
				Instantiate(bombMolotov, new Vector3(posX+0.4f, posY, posZ+0.4f), Quaternion.identity);
			}
		}
	}
	
	/// <summary>
	/// Saves the current design as a new level in the world-10 map file, rebuilds all level data
	/// from the files, and plays the new level as world 10. The sweep below first removes the
	/// inventories, previews and editor buttons.
	/// </summary>
	public void levelEditorPlay() {
		GameObject[] objects = (GameObject[]) Object.FindSceneObjectsOfType(typeof(GameObject));// Unity-iPhone doesn't support the shortcut "as" so you need to do the full cast
		// The new level takes the next number after the levels already counted for world 10.
		int level = mapsCount[10] + 1;
		for (int k = 0; k < objects.Length; k++) {
			GameObject obj = objects[k];
			// A child destroyed with its parent earlier in the loop reads as null.
			if (obj == null) continue;
			// Remove inventory
			if (obj.name.IndexOf("BlockInventory") == 0) {
				Object.DestroyImmediate(obj);
			} 
			
			// Hide level selector dialog
			else if (obj.name.IndexOf("Dialog") == 0 && obj.transform.position.z < 5.0f) {
				obj.GetComponent<Animation>().Play("dialog_out");
			}
			
			// Hide level selector icons
			else if (obj.name.IndexOf("btn_retry2") == 0) {
				obj.transform.position = new Vector3(0.28f, 2.0f, 10.0f);
			}
			else if (obj.name.IndexOf("btn_menu2") == 0) {
				obj.transform.position = new Vector3(0.28f, 2.0f, 10.0f);
			}
			
			// Move block editor holder down 13
			else if (obj.name == "blockHolderGrid") {
				obj.transform.position = new Vector3(4.67f, 2.0f, 13.26f);
			}
			
			// Destroy blocks that have benn created
			else if (obj.name.StartsWith("Block")) {
				Object.DestroyImmediate(obj);
			}
			
			// Move explosion editor holder down 20
			else if (obj.name == "explosionHolderGrid") {
				obj.transform.position = new Vector3(3.42f, 2.0f, 0f);
			}
			// Remove explosion inventory
			else if (obj.name.IndexOf("ExplosionInventory") == 0) {
				Object.DestroyImmediate(obj);
			} 
			
			// Destroy bombs added by player - if any
			else if (obj.name.IndexOf("Bomb") == 0) {
				Object.DestroyImmediate(obj);
			} 
			
			// Hide editor icons
			else if (obj.name.IndexOf("btn_levelEditor") == 0) {
				obj.transform.renderer.enabled = false;
			}
			else if (obj.name.IndexOf("btn_levelEditorPlay") == 0) {
				obj.transform.renderer.enabled = false;
			}
		}
		
		// Opened in append mode, so earlier editor levels stay in the file.
		StreamWriter mapsWrite = new StreamWriter(Application.dataPath + "/maps" + "10" + ".txt", true);
		try {
		  	mapsWrite.WriteLine("-Level " + (level) + "-");
			for(int i = 0; i < 5; i++) { 
				for(int j = 0; j < 7; j++) {
					int blockType = currentEditorLevelBlocks[i, j];
					if(j < 6) {
						if (blockType > 0) {
			        		mapsWrite.Write(blockType + ",");
						} else {
							mapsWrite.Write("0,");
						}
			        } else {
						if (blockType > 0) {
							mapsWrite.WriteLine(blockType);
						} else {
							mapsWrite.WriteLine("0");
						}
			        }
		        }
		    }
			// Non-zero bomb codes are written first, then zeros fill the line. Example:
			// {1,0,3,0,0,0,0} becomes "1,3,0,0,0,0,0".
			mapsWrite.WriteLine("-Bombs-");
			int z = 0;
			int zeroCount = 0;
			for(int i = 0; i < 7; i++) {
				int bombType = currentEditorLevelExplosions[i];
				if (bombType > 0) {
					mapsWrite.Write(bombType + ",");
				} else {
					zeroCount ++;
				}
			}
			while (z < zeroCount) {
				z++;
				if(z < zeroCount) {
	        		mapsWrite.Write("0");
	        		mapsWrite.Write(",");
	        	} else {
	        		mapsWrite.WriteLine("0");
	        	}
			}
			// A full queue has no zeros to end its line.
			if (zeroCount == 0) mapsWrite.WriteLine();
			mapsWrite.WriteLine("-Score-");
			// Editor levels get fixed score values of 200 and 100.
			mapsWrite.WriteLine("200,100");
		    mapsWrite.Close();
		} finally {
		  	mapsWrite.Dispose();
		}
		
		// The new level is read back and played as world 10.
		GameObject.FindGameObjectWithTag("bg").GetComponent<mapCreator>().buildMaps();
		curWorld = 10;
		curLevel = level;
		StartCoroutine(loadLevel(curLevel, curWorld));
	}
	
	/// <summary>
	/// Moves the current page off to x 11 and the next to the origin, but only if a page with the
	/// next number exists.
	/// </summary>
	public void levelSelectNextPage() {
		if (GameObject.Find("levelSelectPage"+(levelSelectCurrentPage+1)) != null) {
			GameObject.Find("levelSelectPage"+levelSelectCurrentPage).transform.position = new Vector3(11f, 0f, 0f);
			levelSelectCurrentPage += 1;
			GameObject.Find("levelSelectPage"+levelSelectCurrentPage).transform.position = new Vector3(0, 0f, 0f);
			updatePageArrows(levelSelectCurrentPage);
		}
	}
	
	public void levelSelectPreviousPage() {
		if (GameObject.Find("levelSelectPage"+(levelSelectCurrentPage-1)) != null) {
			GameObject.Find("levelSelectPage"+levelSelectCurrentPage).transform.position = new Vector3(11f, 0f, 0f);
			levelSelectCurrentPage -= 1;
			GameObject.Find("levelSelectPage"+levelSelectCurrentPage).transform.position = new Vector3(0, 0f, 0f);
			updatePageArrows(levelSelectCurrentPage);
		}
	}
	
	/// <summary>
	/// Sets arrow visibility for a given page. Example: page 1 shows next and hides previous; page
	/// 2 hides next and shows previous.
	/// </summary>
	public void updatePageArrows(int currentPage) {
		if (currentPage >= 2) {
			GameObject.FindGameObjectWithTag("nextPageButton").transform.renderer.enabled = false;
			GameObject.FindGameObjectWithTag("nextPageButton").collider.enabled = false;
		}
		if (currentPage > 1) {
			GameObject.FindGameObjectWithTag("previousPageButton").transform.renderer.enabled = true;
		}
		if (currentPage < 2) {
			GameObject.FindGameObjectWithTag("nextPageButton").transform.renderer.enabled = true;
			GameObject.FindGameObjectWithTag("nextPageButton").collider.enabled = true;
		}
		if (currentPage <= 1) {
			GameObject.FindGameObjectWithTag("previousPageButton").transform.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Rewrites mapsN.txt for one world without the given level, rebuilding each kept level from
	/// the data in memory, then reloads the data and the menu. Later levels move down a number:
	/// deleting 3 of 5 writes old levels 4 and 5 as 3 and 4.
	/// </summary>
	public void deleteLevel(int level, int world) {
		int j;
		int skippedLevel = 0;
		StreamWriter mapsWrite = new StreamWriter(Application.dataPath + "/maps" + world + ".txt");
		try {
			for (int y = 1; y <= mapsCount[world]; y++) {
				if (y != level) {
					// Each kept level is written from its own map, bombs, score and collectibles.
					Level kept = ((World) worlds[world - 1]).levels[y - 1] as Level;
				  	mapsWrite.WriteLine("-Level " + (y - skippedLevel) + "-");
					for (int i = 0; i < 5; i++)
					{ 
							for (int x = 0; x < 7; x++)
							{
							int blockType = kept.map[i, x];
							if (x < 6)
							{
								if (blockType > 0)
					      			mapsWrite.Write(blockType + ",");
								else
									mapsWrite.Write("0,");
							}
							else
							{
								if (blockType > 0)
					      			mapsWrite.WriteLine(blockType);
								else
									mapsWrite.WriteLine("0");
							}
						}
					}
					mapsWrite.WriteLine("-Bombs-");
					j = 0;
					int zeroCount = 0;
					for (int i = 0; i < 7; i++)
					{
						int bombType = kept.bombs[i];
						if (bombType > 0)
				      		mapsWrite.Write(bombType + ",");
						else
							zeroCount ++;
					}
					while (j < zeroCount)
					{
						j++;
						if(j < zeroCount)
						{
				      		mapsWrite.Write("0");
				      		mapsWrite.Write(",");
				      	}
						else
				      		mapsWrite.WriteLine("0");
					}
					// A full queue has no zeros to end its line.
					if (zeroCount == 0) mapsWrite.WriteLine();
					mapsWrite.WriteLine("-Score-");
					// Collectible coordinates are written with the invariant culture, so the
					// decimal mark is a point whatever the device locale.
					mapsWrite.WriteLine(kept.stars[0] + "," + kept.stars[1]);
					mapsWrite.WriteLine("-Collectibles-");
					for (int c = 0; c < 3; c++) {
						mapsWrite.WriteLine(kept.collectibles[c, 0].ToString(CultureInfo.InvariantCulture) + "," + kept.collectibles[c, 1].ToString(CultureInfo.InvariantCulture));
					}
			    } else {
			    	skippedLevel = 1;
			    }
		    }
		    mapsWrite.Close();
		} finally {
			mapsWrite.Dispose();
		}
		// The level list is read again so that it matches the file, and level select with it.
		GameObject.FindGameObjectWithTag("bg").GetComponent<mapCreator>().buildMaps();
		levelSelectMenu(world);
	}
	
	// Used for Google Analytics
	private void logEvent(string category, string action, int value) {
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			GoogleAnalyticsHelper.LogEvent(gaStudio, gaGameName, category, action, value);
		}
	}
	
	/// <summary>
	/// Explodes every placed TNT, those still tagged bombTNT, as a type-3 blast at its own
	/// position, in the order Unity returns them. It then removes the detonator so taps stop
	/// passing through once bombs are gone.
	/// </summary>
	public void blastTNT() {
		GameObject[] tmpBombs = GameObject.FindGameObjectsWithTag("bombTNT");
		for (int i=0; i < tmpBombs.Length; i++) {
			CreateExplosion(tmpBombs[i].transform.position, 3);
			Object.DestroyImmediate(tmpBombs[i]);
		}
		Object.DestroyImmediate(GameObject.FindGameObjectWithTag("triggerTNT"));
		existsTriggerTNT = false;
	}

	private void OnApplicationQuit() {
		// Session length is reported as whole seconds of fixed time since start.
		logEvent("game", "exit", (int)Time.fixedTime);
	}
	
	/// <summary>
	/// Worlds 1-3 get their background texture and comic; any other number, such as 0 on first run
	/// or 10, leaves both unchanged.
	/// </summary>
	public void setBackground(int curWorld) {
		if (curWorld == 1) {
			renderer.material.SetTexture("_MainTex", bg1);
			curComic = comic1;
		}
		
		if (curWorld == 2) {
			renderer.material.SetTexture("_MainTex", bg2);
			curComic = comic2;
		} else if (curWorld == 3) {
			renderer.material.SetTexture("_MainTex", bg3);
			curComic = comic3;
		}
	}
	
	// COMIC
	public void toggleComic(string comic, string mode) {
		float moveTo;
		float animY = 3.0f;
		float animZ = 0.3f;
		if (mode.Equals("show")) {
			if (comic.Contains("comic2")) {
				moveTo = -3.6f;
				animZ = -0.6f;
			} else {
				moveTo = -2.3f;
			}
		} else {
			if (comic.Contains("comic2")) {
				moveTo = -10f;
			} else {
				moveTo = -8f;
			}
		}
		GameObject comicObject = GameObject.Find(comic);
		if (comicObject != null) {
			iTween.MoveTo(comicObject, iTween.Hash("x", moveTo, "y", animY, "z", animZ, "time", 1));
		}
	}
	
	// AUDIO
	
	public void toggleAudio() {
		if (AudioListener.pause) {
			setAudio("On");
		} else {
			setAudio("Off");
		}
	}
	
	/// <summary>
	/// Any value other than "Off" turns sound on, and the choice is saved for the next start.
	/// </summary>
	public void setAudio(string audio) {
		if (audio.Equals("Off")) {
			GameObject.FindGameObjectWithTag("btnAudio").renderer.material.SetTexture("_MainTex", soundOff);
			PlayerPrefs.SetString("Audio Status", "Off");
			AudioListener.pause = true;
		} else { 
			GameObject.FindGameObjectWithTag("btnAudio").renderer.material.SetTexture("_MainTex", soundOn);
			PlayerPrefs.SetString("Audio Status", "On");
			AudioListener.pause = false;
		}
	}
	
	/// <summary>
	/// Any mode other than "show" moves the buy dialog out of view.
	/// </summary>
	public void toggleBuyGameGraphic(string mode) {
		if (mode.Equals("show")) {
			GameObject.FindGameObjectWithTag("adDialog").transform.position = new Vector3(4.6f, 13f, 4.5f);
		} else {
			GameObject.FindGameObjectWithTag("adDialog").transform.position = new Vector3(10f, 13f, 9f);
		}
	}
	
	/// <summary>
	/// Hides all sixteen tutorial texts before a results dialog opens, whichever level showed them.
	/// </summary>
	public void clearTutorialText() {
		GameObject.Find("LevelInstructions1-1").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions1-2").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions2-1").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions2-2").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions3-1").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions3-2").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions4-1").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions4-2").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions5-1").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions5-2").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions6-1").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions6-2").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions7-1").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions7-2").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions8-1").transform.renderer.enabled = false;
		GameObject.Find("LevelInstructions8-2").transform.renderer.enabled = false;
	}
}
