using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Board : MonoBehaviour {

	// GAME ORIENTATION TYPE VARIABLE
	[HideInInspector]
	public GameOrientation		gameOrientation;

	// REFERENCED OBJECTS
	[Header("Referenced Objects")]
	public SpriteRenderer 	sprite_TheBoard;
	public Transform		blockPrefab;
	public GameObject		gObj_MovesBar;
	public AudioClip		audio_BlockPop;
	public GameObject		dialog_Rating;

	// GRAVITY OBJECTS
	[Header("Gravity Objects")]
	public BoxCollider2D		col_Up;
	public BoxCollider2D		col_Down;
	public BoxCollider2D		col_Left;
	public BoxCollider2D		col_Right;
	public AudioClip			audio_GravityOne;
	public AudioClip			audio_GravityTwo;
	
	// UI OBJECTS
	[Header("UI Objects")]
	public Text					text_MovesUsed;
	public GameObject			gObj_PauseMenu;
	public GameObject			gObj_Tutorial;
	public BoxCollider2D		col_MenuButton;
	public Text					text_LevelFeedback;

	// INTEGER VARIABLES
	private int				movesUsed;
	private int				blocksDestroyed;
	private int				targetMoves;
	private int				movesRemaining;
	private int				blocksLeft;
	private static int		ROW_COUNT = 9;
	private static int		COL_COUNT = 6;

	// FLOAT VARIABLES
	private float			blockSize;
	private float			blockScale;
	private float			fadeOutAlpha;
	private float			fadeInAlpha;
	private float			textFadeOutAlpha;
	private float			textFadeInAlpha;
	private float 			accelerometerUpdateInterval = 1.0f / 60.0f;
	private float 			shakeDetectionThreshold = 2f;
	private float 			lowPassKernelWidthInSeconds = 1f;
	private float 			lowPassFilterFactor;
	private float			sessionTime;

	// VECTOR VARIABLES
	private Vector3 			lowPassValue = Vector3.zero;
	private Vector3 			acceleration;
	private Vector3 			deltaAcceleration;

	// BOOL VARIABLES
	private bool 			isRunningSequence;
	private bool			isGyroEnabled;
	private bool			showGameOverTexture;
	private bool			levelCompleted;
	private bool			sfxOne;
	private bool			shakeDetected;
	private bool			lastLevel;
	private bool			canMakeMove;
	private bool			motionLevels;

	// TEXTURES
	private Texture2D		tex_GameOver;
	private Texture2D		tex_StartLevel;

	// RECT
	private Rect				 rect_TheBoard;

	// 2D VECTORS
	private Vector2[,]		blockPositions;

	// TRANSFORM
	private Transform		tran_Blocks;

	//BLOCKS
	private Block[,]		boardBlocks						= new Block[COL_COUNT, ROW_COUNT];
	private BlockType[,]	 presetGrid						= new BlockType[COL_COUNT, ROW_COUNT];

	// RANDOM GENERATOR
	System.Random 			getRandom 						= new System.Random();
	

	void Awake () {
		// SETUP BOARD TO COVER SIZE OF IMAGE
		float minX 									= sprite_TheBoard.bounds.min.x;
		float minY 									= sprite_TheBoard.bounds.min.y;
		float width 								= sprite_TheBoard.bounds.size.x;
		float height 								= sprite_TheBoard.bounds.size.y;
		rect_TheBoard								= new Rect (minX, minY, width, height);
		
		// SETUP CALCULATIONS
		blockSize 									= width / COL_COUNT;
		// This scale makes one prefab instance exactly one column wide. If the prefab is twice the
		// cell width, the scale is 0.5.
		blockScale 									= blockSize / blockPrefab.renderer.bounds.size.x;

		// SETUP ARRAYS
		blockPositions								= new Vector2[COL_COUNT, ROW_COUNT];

		// ENABLE BACK BUTTON ON LEVELS
		if(GameSession.Instance.currentLevel == 0) {
			col_MenuButton.gameObject.SetActive(false);
		}
	}

	// START THE SESSION
	void Start () {
		// MOTION STUFF
		lowPassFilterFactor			= accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
		// The threshold is squared once here because Update compares it against sqrMagnitude,
		// which avoids a square root each frame. With the default of 2 the stored value becomes 4.
		// Start must run only once, or the value would be squared again.
		shakeDetectionThreshold 	*= shakeDetectionThreshold;
		lowPassValue 				= Input.acceleration;
	}

	// SETUP GYROSCOPE
	void OnEnable () {
		if (SystemInfo.supportsGyroscope) {
			Gyroscope gyro								= Input.gyro;
			gyro.enabled								= true;
		}

		// Tilt control stays off unless the saved MotionControls value is at least 1.
		if(PlayerPrefs.GetInt("MotionControls") < 1) {
			isGyroEnabled							= false;
		}

		// Standard levels hide all four gravity buttons with alpha 0 and force Up with tilt off.
		if(PlayerPrefs.GetInt("StandardLevels") > 0) {
			col_Down.gameObject.renderer.material.color = new Color(1,1,1,0);
			col_Up.gameObject.renderer.material.color = new Color(1,1,1,0);
			col_Left.gameObject.renderer.material.color = new Color(1,1,1,0);
			col_Right.gameObject.renderer.material.color = new Color(1,1,1,0);
			motionLevels								= false;
			isGyroEnabled 								= false;
			gameOrientation 							= GameOrientation.Up;
		} else {
			col_Down.gameObject.renderer.material.color = new Color(1,1,1,1);
			col_Up.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
			col_Left.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
			col_Right.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
			motionLevels								= true;
			gameOrientation 							= GameOrientation.Up;
		}
	}

	// CHECK IF THE USER TURNED ON OR OFF MOTION CONTROLS IN THE PAUSE MENU
	public void PauseMotionCheck() {

		// After the last level the board was moved aside for the menu. This puts it back near x =
		// 0 and restarts the same level.
		if(lastLevel) {
			transform.position 							= new Vector2(0.01f, transform.position.y);
			GameSession.Instance.SetLevel(GameSession.Instance.currentLevel, false);
			GameSession.Instance.RestartLevel(false);
			lastLevel									= false;

		}

		isGyroEnabled						= Input.gyro.enabled;

		if(PlayerPrefs.GetInt("MotionControls") > 0) {
			isGyroEnabled					= true;
		} else {
			isGyroEnabled					= false;
		}
	}

	// CREATE THE BOARD PROGRAMMATICALLY
	void CreateBoard() {
		
		// CALCULATE BOARD POSITIONS BASED ON ORIENTATION
		for (int x = 0; x < COL_COUNT; ++x) {
			for (int y = 0; y < ROW_COUNT; ++y) {
				
				// Cell centres are spaced evenly and offset by half a block. With width 6, x = -3
				// and blockSize 1, column 0 sits at -2.5 and column 5 at 2.5. The row spacing uses
				// height / 9 but the offset uses blockSize.
				Vector2 boardPosition			= new Vector2((rect_TheBoard.width / COL_COUNT) * x + rect_TheBoard.x + (blockSize / 2),
				                    			            (rect_TheBoard.height / ROW_COUNT) * y + rect_TheBoard.y + (blockSize / 2));
				blockPositions[x,y]				= boardPosition;
				
				// INSTANTIATE BLOCK OBJECT
				Transform block					= (Transform) Instantiate(blockPrefab);
				block.position					= boardPosition;
				block.parent					= tran_Blocks;
				block.localScale 				= new Vector2(blockScale, blockScale);
				
				// GET BLOCK COMPONENT AND INIT
				boardBlocks[x,y]				= block.GetComponent<Block>();
				boardBlocks[x,y].SetBoardLocation(x, y);
			}		
		}
	}

	// FILL THE BOARD
	public void FillBoardSequentiallyOnStart (int levelNum, int targetmoves, bool animateIn) {
		
		// SET RUNNING FLAG
		isRunningSequence						= true;
		shakeDetected							= false;
		lastLevel								= false;
		canMakeMove 							= true;

		//BLOCK BAR
		gObj_MovesBar.transform.localScale 		= new Vector2(0,gObj_MovesBar.transform.localScale.y);

		// DESTROY OLD BLOCKS IF THEY ARE THERE
		if(tran_Blocks != null) {
			// Destroying the old holder removes every block from the last board in one call,
			// before a new holder is built.
			Destroy (tran_Blocks.gameObject);
		}

		if(GameSession.Instance.currentLevel > 0 && !col_MenuButton.gameObject.activeInHierarchy) {
			col_MenuButton.gameObject.SetActive(true);
		}

		levelCompleted							= false;
			
		// INIT VARIABLES
		blocksDestroyed							= 0;
		blocksLeft								= COL_COUNT * ROW_COUNT;
		
		// GET GRID FOR LEVEL
		presetGrid 								= PuzzleCache.GetGridForLevel(levelNum);
		
		// CREATE BLOCK HOLDER
		GameObject blockHolder					= new GameObject("BlocksHolder");
		blockHolder.transform.parent			= transform;
		tran_Blocks								= blockHolder.transform;
		
		// CREATE THE BOARD
		CreateBoard ();
		
		// INIT MOVES
		movesUsed								= 0;
		targetMoves								= targetmoves;
		text_MovesUsed.text						= targetmoves.ToString();
		
		// START THE ANIMATION
		if(animateIn) {
			StartCoroutine(BoardStartAnimation ());
		} else {
			for (int y = 0; y < ROW_COUNT; ++y) {
				for (int x = 0; x < COL_COUNT; ++x) {
					boardBlocks[x,y].Type			= presetGrid[x,y];
					boardBlocks[x,y].State			= BlockState.Stopped;
				}
			}
			StartCoroutine(CaptureLevelStartScreenshot ());
		}

		if(PlayerPrefs.GetInt("StandardLevels") > 0) {
			col_Down.gameObject.renderer.material.color = new Color(1,1,1,0);
			col_Up.gameObject.renderer.material.color = new Color(1,1,1,0);
			col_Left.gameObject.renderer.material.color = new Color(1,1,1,0);
			col_Right.gameObject.renderer.material.color = new Color(1,1,1,0);
			motionLevels								= false;
			isGyroEnabled 								= false;
			gameOrientation 							= GameOrientation.Up;
		} else {
			

			// Motion levels re-apply the stored orientation so the new board settles that way.
			if(gameOrientation == GameOrientation.Left) {
				GravityLeft ();
			} else if(gameOrientation == GameOrientation.Right) {
				GravityRight ();
			} else if(gameOrientation == GameOrientation.Down) {
				GravityDown ();
			} else if(gameOrientation == GameOrientation.Up) {
				GravityUp ();
			}
			
			motionLevels								= true;
		}
	}
	
	// FILL THE BOARD
	public IEnumerator BoardStartAnimation () {
		
		// SET RUNNING FLAG
		isRunningSequence 							= true;
		
		// INIT SESSION STARTTIME
		sessionTime									= 0f;
		
		// WAIT FOR THE NEXT FRAME
		yield return null;
		
		// UPDATE BOARD PIECES
		if(gameOrientation == GameOrientation.Up) {
			for (int y = 0; y < ROW_COUNT; ++y) {
				for (int x = 0; x < COL_COUNT; ++x) {
					
					boardBlocks[x,y].Type			= presetGrid[x,y];
					boardBlocks[x,y].State			= BlockState.Stopped;

				}
				
				yield return new WaitForSeconds(0.2f);
			}
		} else if(gameOrientation == GameOrientation.Down) {
			for (int y = ROW_COUNT-1; y >= 0; --y) {
				for (int x = COL_COUNT-1; x >= 0; --x) {
					
					boardBlocks[x,y].Type			= presetGrid[x,y];
					boardBlocks[x,y].State			= BlockState.Stopped;
					
				}
				
				yield return new WaitForSeconds(0.2f);
			}
		} else if(gameOrientation == GameOrientation.Left) {
			for (int x = 0; x < COL_COUNT; ++x) {
				for (int y = 0; y < ROW_COUNT; ++y) {
					
					boardBlocks[x,y].Type			= presetGrid[x,y];
					boardBlocks[x,y].State			= BlockState.Stopped;
					
				}
				
				yield return new WaitForSeconds(0.2f);
			}
		} else if(gameOrientation == GameOrientation.Right) {
			for (int x = COL_COUNT-1; x >= 0; --x) {
				for (int y = ROW_COUNT-1; y >= 0; --y) {
					
					boardBlocks[x,y].Type			= presetGrid[x,y];
					boardBlocks[x,y].State			= BlockState.Stopped;
					
				}
				
				yield return new WaitForSeconds(0.2f);
			}
		}
		StartCoroutine(CaptureLevelStartScreenshot ());
	}

	// PLAY GRAVITY SHIFT SOUND EFFECTS
	void PlayGravityShiftSFX() {
		if(sfxOne) {
			audio.clip 				= audio_GravityOne;
			audio.Play();
			sfxOne 					= false;
		} else {
			audio.clip 				= audio_GravityTwo;
			audio.Play();
			sfxOne 					= true;
		}
	}
	
	// MAIN LOOP
	void Update () {
		// SKIP WHILE ANY OVERLAY IS OPEN OR THE GAME IS PAUSED

		if(gObj_PauseMenu.activeInHierarchy || gObj_Tutorial.activeInHierarchy || dialog_Rating.activeInHierarchy || GameSession.Instance.isPaused) {
			return;
		}
		
		// CHECK FOR RUNNING NO NEED YET...
		if(!isRunningSequence) {
			// UPDATE COUNTER
			sessionTime						+= Time.deltaTime;
		
			// MOTION CONTROLS SHAKE TEST
			acceleration 					= Input.acceleration;
        	// The smoothed value follows the steady pull of gravity. Subtracting it leaves only
        	// the quick jolt of a shake.
        	lowPassValue 					= Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
        	deltaAcceleration 				= acceleration - lowPassValue;
			
			// The shake restart is armed only after blocksLeft has dropped below 54 (6 x 9), which
			// first happens in CheckGameOver after a clearing move. A shake on an untouched board
			// is ignored, and shakeDetected stops a second restart until the next fill.
			if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold && !shakeDetected && blocksLeft < ROW_COUNT * COL_COUNT) {
				shakeDetected				= true;
				RestartLevel();
			}

			// IF USER IS USING MOTION, CHANGE THE ORIENATION AND PLAY AUDIO - IF NOT USING MOTION, USE TOUCH THEN.
			if(isGyroEnabled && motionLevels) {
				if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft && gameOrientation != GameOrientation.Left) {
					GravityLeft ();
				} else if(Input.deviceOrientation == DeviceOrientation.LandscapeRight && gameOrientation != GameOrientation.Right) {
					GravityRight ();
				} else if(Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown && gameOrientation != GameOrientation.Down) {
					GravityDown ();
				} else if(Input.deviceOrientation == DeviceOrientation.Portrait && gameOrientation != GameOrientation.Up) {
					GravityUp ();
				}
			}
			
			// USER TOUCH LOGIC
			if (Input.GetMouseButtonDown(0)) {
				
				// GET WORLD POSITION
				Vector2 worldPosition 			= Camera.main.ScreenToWorldPoint(Input.mousePosition);
				
				// GET BLOCK AT POSITION IF ANY
				Block block 					= GetBlockAtPosition(worldPosition);
				if (block != null) {
					OnBlockTouched(block);

					audio.clip						= audio_BlockPop;
					audio.Play();
					
				} else {
					// NO BLOCKS HAVE BEEN TOUCHED - CHECK FOR GRAVITY BUTTON HIT
					RaycastHit2D hit 			= Physics2D.Raycast(worldPosition, Vector2.zero);
					if (hit && canMakeMove) {
						if(hit.collider == col_MenuButton) {
							if(PlayerPrefs.GetInt("ColourMode") > 0) {
								PlayerPrefs.SetInt("CurrentColourMode", 1);
							} else {
								PlayerPrefs.SetInt("CurrentColourMode", 0);
							}
							
							if(PlayerPrefs.GetInt("StandardLevels") > 0) {
								PlayerPrefs.SetInt("CurrentLevelMode", 1);
							} else {
								PlayerPrefs.SetInt("CurrentLevelMode", 0);
							}
							
							
							
							// The menu button saves the current colour and level modes, pauses the
							// session and moves the board to x = 20 while the pause menu is shown.
							GameSession.Instance.isPaused					= true;
							gameObject.transform.position 					= new Vector2(20.0f, gameObject.transform.position.y);
							gObj_PauseMenu.SetActive(true);
						} else {
							// Each button sets gravity towards the opposite side: the top button
							// gives Down and the bottom button gives Up. Buttons act only when
							// tilt control is off and this is a motion level.
							if(hit.collider == col_Up && gameOrientation != GameOrientation.Down && !isGyroEnabled && motionLevels) {
								GravityDown ();
							} else if(hit.collider == col_Down && gameOrientation != GameOrientation.Up && !isGyroEnabled && motionLevels) {
								GravityUp ();
							} else if(hit.collider == col_Left && gameOrientation != GameOrientation.Left && !isGyroEnabled && motionLevels) {
								GravityLeft ();
							} else if(hit.collider == col_Right && gameOrientation != GameOrientation.Right && !isGyroEnabled && motionLevels) {
								GravityRight ();
							}
						}
					}
				}
			}
		}
	}

	// DEFINE ALL OF THE TOUCH BASED GRAVITY CHANGE LOGIC
	void GravityUp() {	
		col_Down.gameObject.renderer.material.color = new Color(1,1,1,1);
		col_Up.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		col_Left.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		col_Right.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		gameOrientation 					= GameOrientation.Up;
		GravityChange ();
	}
	
	void GravityDown() {	
		col_Up.gameObject.renderer.material.color = new Color(1,1,1,1);
		col_Down.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		col_Left.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		col_Right.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		gameOrientation 					= GameOrientation.Down;
		GravityChange ();
	}
	void GravityLeft() {	
		col_Left.gameObject.renderer.material.color = new Color(1,1,1,1);
		col_Down.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		col_Up.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		col_Right.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		gameOrientation 					= GameOrientation.Left;
		GravityChange ();
	}
	
	void GravityRight() {	
		col_Right.gameObject.renderer.material.color = new Color(1,1,1,1);
		col_Down.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		col_Left.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		col_Up.gameObject.renderer.material.color = new Color(1,1,1,0.3f);
		gameOrientation 					= GameOrientation.Right;
		GravityChange ();
	}

	// LOOP OVER AND CALCULATE THE FALL OF PIECES
	void GravityChange () {
		// BLOCK SOUND - DENOTES A MOVE HAS BEEN MADE
		PlayGravityShiftSFX();
		
		// CHECK ORIENTATION
		if(gameOrientation == GameOrientation.Up) {
			// LOOP OVER GRID
			for (int x = 0; x < COL_COUNT; ++x) {
				for (int y = 0; y < ROW_COUNT-1; ++y) {
		
					// IF BLOCK IS NULL - ELIMINATED IN MATCH ATTEMPT
					if(boardBlocks[x,y] == null) {
						Block _block;
						int _offset			= 1;
						bool _lookingForBlocksToMove = true;
						while (_lookingForBlocksToMove) {
							if(boardBlocks[x,y+_offset]) {
				
								// SET BLOCK
								_block							= boardBlocks[x,y+_offset];
								
								// NULL THE BLOCK IT WAS IN
								boardBlocks[x,y+_offset]			= null;
								
								// SET BOARD LOCATION
								_block.SetBoardLocation(x,y);
								
								// MOVE TO POSITION
								_block.MoveToPosition(blockPositions[x,y]);
								
								// SET IN NEW POSITION
								boardBlocks[x,y]			= _block;
								
								_lookingForBlocksToMove	= false;
							} else {
								// The search stops once it reaches the far edge with nothing
								// found. The rest of this line is then empty.
								if(y + _offset >= ROW_COUNT - 1) {
									_lookingForBlocksToMove	= false;
									_offset					= 1;
								} else {
									_lookingForBlocksToMove	= true;
									_offset++;
								}
							}
							
						}
					}
				}
			}
		} else if(gameOrientation == GameOrientation.Down) {
			for (int x = 0; x < COL_COUNT; ++x) {
				for (int y = ROW_COUNT-1; y > 0; --y) {
					
					// IF BLOCK IS NULL - ELIMINATED IN MATCH ATTEMPT
					if(boardBlocks[x,y] == null) {
						Block _block;
						int _offset			= 1;
						bool _lookingForBlocksToMove = true;
						while (_lookingForBlocksToMove) {
							if(boardBlocks[x,y-_offset]) {
								
								// SET BLOCK
								_block							= boardBlocks[x,y-_offset];
								
								// NULL THE BLOCK IT WAS IN
								boardBlocks[x,y-_offset]		= null;
								
								// SET BOARD LOCATION
								_block.SetBoardLocation(x,y);
								
								// MOVE TO POSITION
								_block.MoveToPosition(blockPositions[x,y]);
								
								// SET IN NEW POSITION
								boardBlocks[x,y]				= _block;
								
								_lookingForBlocksToMove	= false;
							} else {
								if(y - _offset <= 0) {
									_lookingForBlocksToMove	= false;
									_offset					= 1;
								} else {
									_lookingForBlocksToMove	= true;
									_offset++;
								}
							}
						}
					}
				}
			}
		} else if(gameOrientation == GameOrientation.Left) {
			for (int y = 0; y < ROW_COUNT; ++y) {
				for (int x = 0; x < COL_COUNT-1; ++x) {
					
					// IF BLOCK IS NULL - ELIMINATED IN MATCH ATTEMPT
					if(boardBlocks[x,y] == null) {
						Block _block;
						int _offset			= 1;
						bool _lookingForBlocksToMove = true;
						while (_lookingForBlocksToMove) {
							if(boardBlocks[x+_offset,y]) {
								
								// SET BLOCK
								_block							= boardBlocks[x+_offset,y];
								
								// NULL THE BLOCK IT WAS IN
								boardBlocks[x+_offset,y]		= null;
								
								// SET BOARD LOCATION
								_block.SetBoardLocation(x,y);
								
								// MOVE TO POSITION
								_block.MoveToPosition(blockPositions[x,y]);
								
								// SET IN NEW POSITION
								boardBlocks[x,y]				= _block;
								
								_lookingForBlocksToMove	= false;
							} else {
								if(x + _offset >= COL_COUNT - 1) {
									_lookingForBlocksToMove	= false;
									_offset					= 1;
								} else {
									_lookingForBlocksToMove	= true;
									_offset++;
								}
							}
						}
					}
				}
			}
		} else if(gameOrientation == GameOrientation.Right) {
			for (int y = 0; y < ROW_COUNT; ++y) {
				for (int x = COL_COUNT-1; x > 0; --x) {
					
					// IF BLOCK IS NULL - ELIMINATED IN MATCH ATTEMPT
					if(boardBlocks[x,y] == null) {
						Block _block;
						int _offset			= 1;
						bool _lookingForBlocksToMove = true;
						while (_lookingForBlocksToMove) {
							if(boardBlocks[x-_offset,y]) {
								
								// SET BLOCK
								_block							= boardBlocks[x-_offset,y];
								
								// NULL THE BLOCK IT WAS IN
								boardBlocks[x-_offset,y]		= null;
								
								// SET BOARD LOCATION
								_block.SetBoardLocation(x,y);
								
								// MOVE TO POSITION
								_block.MoveToPosition(blockPositions[x,y]);
								
								// SET IN NEW POSITION
								boardBlocks[x,y]				= _block;
								
								_lookingForBlocksToMove	= false;
							} else {
								if(x - _offset <= 0) {
									_lookingForBlocksToMove	= false;
									_offset					= 1;
								} else {
									_lookingForBlocksToMove	= true;
									_offset++;
								}
							}
						}
					}
				}
			}
		}
	}
	
	// LOGIC TO BE EXECUTED WHEN BLOCK TOUCHED
	void OnBlockTouched (Block block) {
		// CHECK IF USER CAN MAKE MORE THAN 1 MOVE - PERFORM UI STUFF - NO MORE THAN ONE MOVE PER TOUCH EVENT
		if(!canMakeMove) {
			return;
		}
		
		// FLAG USER TOUCH
		canMakeMove								= false;		
		
		// THIS IS A FAIL SAFE INCASE THERE ARE STILL SOME ON THE SCREEN, BUT THE GAME IS NEARLY DONE
		// THIS SHOULD BALANCE OUT THE UPDATELEVELSTATS SO THEY DON'T GET A HUGE SCORE
		if(targetMoves - movesUsed == 0) {
			return;
		}
		
		// GET REFERENCE TO BLOCKS
		if (block.State == BlockState.Stopped) {
			
			// LIST TO EXECUTE ON
			List<Block> destroyList 				= new List<Block>();
			BlockType _startBlockType				= block.Type;		

			// ADD ALL OF THE NEIGHBOURING BLOCKS TO THE LIST TO FIRST CHECK AND THEN DESTROY
			GetNeighbouringBlocksOfSameColour(block, destroyList);
							
			// IF THE NEIGHBOURS ARE LESS THAT 3 - 0,1 BLOCK OF THE SAME TYPE IS NEARBY - INVALID MOVE
			if(destroyList.Count < 3) {
				canMakeMove 						= true;
				return;
			}
		
			// AT THIS POINT THE DESTROY LIST IS GOOD TO GO - DESTROY THEM
		
			// UPDATE MOVES
			movesUsed++;
			// The bar width grows by 680 / targetMoves per move. This is integer division, so with
			// targetMoves 8 each move adds 85, and 3 moves give 255. A targetMoves of 0 would
			// throw before the bar is set.
			gObj_MovesBar.transform.localScale 		= new Vector2((680 / targetMoves) * movesUsed,gObj_MovesBar.transform.localScale.y);
		
			// DESTROY ALL OF THE BLOCKS
			blocksLeft 								= (ROW_COUNT * COL_COUNT) - blocksDestroyed;
			movesRemaining							= targetMoves - movesUsed;
			text_MovesUsed.text 					= movesRemaining.ToString();
			StartCoroutine(ProcessBlocksToDestroyList(destroyList));
		} else {
			// BLOCK IS STILL MOVING - RELEASE THE LOCK
			canMakeMove 							= true;
		}
	}

	// LOOP THROUGH AN DESTROY THE PASSED IN COLLECTION OF BLOCKS
	IEnumerator ProcessBlocksToDestroyList (List<Block> destroyList) {
		// LOOP OVER LIST AND DESTROY EACH OBJECT PLAYING SOUNDS ETC...
		foreach (Block blockToDestroy in destroyList ) {		
			// Yielding after each block spreads the removals over frames, one block per frame.
			// CheckGameOver waits until the whole list is gone.
			DestroyBlockAndArrangeGrid (blockToDestroy);
			yield return null;
		}
		
		// CHECK FOR GAME OVER
		CheckGameOver ();
	}
	
	// GAME OVER
	void CheckGameOver () {
		// CHECK FOR GAME END - FINISHED ALL BLOCKS - END LEVEL
		blocksLeft 							= (ROW_COUNT * COL_COUNT) - blocksDestroyed;
		movesRemaining 						= targetMoves - movesUsed;

		// DID THE USER DESTROY ALL THE BLOCKS?
		if(blocksLeft == 0 && movesRemaining >= 0) {

			isRunningSequence				= true;
			levelCompleted 					= true;
			// CHECK IF THIS IS THE LAST LEVEL
			if(GameSession.Instance.currentLevel + 1 > GameSession.Instance.levelCount) {

				text_LevelFeedback.text 	= "fin.";
				lastLevel					= true;
				text_LevelFeedback.fontSize = 280;
				GameSession.Instance.UpdateLevel(movesUsed, 0, sessionTime);

				StartCoroutine(CaptureGameOverScreenshot());
			
			} else {
				lastLevel					= false;
				text_LevelFeedback.text 	= (GameSession.Instance.currentLevel + 1).ToString();
				text_LevelFeedback.fontSize = 280;
				GameSession.Instance.UpdateLevel(movesUsed, 0, sessionTime);
				GameSession.Instance.SetLevel(GameSession.Instance.currentLevel + 1, false);
				StartCoroutine(CaptureGameOverScreenshot());
			}
			
		} else if(((movesRemaining <= 0 && blocksLeft > 0) || (movesRemaining < 0 && blocksLeft >= 0) || (blocksLeft == 1 || blocksLeft == 2))) {
			// RESET THE LEVEL IF THEY LOSE
			// CHECK IF THIS IS THE FIRST LEVEL, AS YOU DON'T NEED TO SEE IT RESET FOR TUTORIAL
			if(GameSession.Instance.currentLevel == 0 ) {
				GameSession.Instance.RestartLevel (false);
			} else {
				// SHOW GAME OVER
				isRunningSequence 				= true;
				UpdateLevelStats();
				text_LevelFeedback.text 		= "reset.";
				text_LevelFeedback.fontSize 	= 150;
				StartCoroutine(CaptureGameOverScreenshot());
			}
		}
		
		// RELEASE THE LOCK - USER CAN MAKE A MOVE NOW
		canMakeMove 						= true;
	}
	
	// CHANGE LEVEL IMMEDIATELY
	public void ChangeLevel() {

		// CHECK IF USER HAS TURNED MOTION CONTROLS OFF
		PauseMotionCheck ();
		
		UpdateLevelStats();
		// This is marked complete so that OnGUI ends the transition by loading the level rather
		// than fading the start image.
		levelCompleted 						= true;
		text_LevelFeedback.text 			= GameSession.Instance.replayLevel.ToString();
		text_LevelFeedback.fontSize 		= 280;
		
		GameSession.Instance.SetLevel(GameSession.Instance.replayLevel, false);
		
		StartCoroutine(CaptureGameOverScreenshot());
	}
	
	// RESTART LEVEL
	public void RestartLevel() {
		// The moves text is shown again before the stats are saved and the session restarts the
		// level.
		if(!text_MovesUsed.gameObject.activeInHierarchy) {
			text_MovesUsed.gameObject.SetActive(true);
		}
		UpdateLevelStats();
		GameSession.Instance.RestartLevel(false);
	}
	
	// CAPTURE A SCREENSHOT OF THE LEVEL
	IEnumerator CaptureLevelStartScreenshot () {
		
		// This waits only a single frame while an overlay is open; it does not wait for the
		// overlay to close.
		if(gObj_PauseMenu.activeInHierarchy || gObj_Tutorial.activeInHierarchy || dialog_Rating.activeInHierarchy || Toast.Instance.toastVisible) {
			yield return null; 
		}
		
		// ReadPixels needs the frame to be fully rendered, so the capture waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
		
		int width 							= Screen.width;
		int height 							= Screen.height;
		
		// The previous start texture is destroyed so that fills and restarts do not pile up
		// screen-sized textures.
		if(tex_StartLevel != null) {
			Destroy (tex_StartLevel);
		}
		tex_StartLevel 						= new Texture2D(width, height, TextureFormat.RGB24, false);
		
		tex_StartLevel.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex_StartLevel.Apply();
		
		// Play is unlocked only after the start screenshot exists, because OnGUI fades that
		// texture in on later resets.
		isRunningSequence 					= false;
		showGameOverTexture 				= false;
	}
	
	// CAPTURE THE SCREEN FOR OVERLAY
	IEnumerator CaptureGameOverScreenshot () {
		
		// DESTROY THE TEXTURE IF IT EXISTS
		if(tex_GameOver != null) {
			// The previous texture is destroyed first so that repeated resets do not pile up
			// screen-sized textures.
			Destroy (tex_GameOver);
		}
		
		// IF ANY POPUP SCREENS ARE VISIBLE ... WAIT SO THE FLOW CONTINUES
		if(gObj_PauseMenu.activeInHierarchy || gObj_Tutorial.activeInHierarchy || dialog_Rating.activeInHierarchy || Toast.Instance.toastVisible) {
			yield return null; 
		}
		
		// WAIT FOR THE NEW FRAME - SO WE CAPTURE THIS SCREEN - LATEST
		yield return new WaitForEndOfFrame();

		//  LOCK THE USER
		isRunningSequence 					= true;
		
		// TAKE A SCREENSHOT
		int width 							= Screen.width;
		int height 							= Screen.height;
		
		tex_GameOver 						= new Texture2D(width, height, TextureFormat.RGB24, false);
		
		tex_GameOver.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex_GameOver.Apply();
		
		// SETUP FADE VARIABLES
		if(blocksLeft > 0) {
			fadeOutAlpha = 1;
		} else {
			fadeOutAlpha = 0.1f;
		}
		fadeInAlpha 			= 0;
		textFadeInAlpha 		= 0;
		textFadeOutAlpha 		= 1;
		showGameOverTexture 	= true;
		
		// DESTROYING THE BLOCKS CAUSES LAGGYNESS BUT LOOKS MUCH BETTER
		Destroy (tran_Blocks.gameObject);
	}
	
	// DRAW THE FADE OVERLAYS
	void OnGUI() {
		
		if(showGameOverTexture) {
			
			// BLOCK START OVERLAY IS LOCKED - NEED TO JUST DRAW INSTANTLY
			if(fadeInAlpha >= 1) {
				GUI.DrawTexture (new Rect(0.0f, 0.0f, Screen.width, Screen.height), tex_StartLevel);
			}
			
			// BLOCK END OVERLAY IS FADING OUT
			if(fadeOutAlpha >= 0) {
				GUI.color = Color.white;
				fadeOutAlpha -= Time.deltaTime*0.3f;
				GUI.color = new Color(1,1,1,fadeOutAlpha);
				GUI.DrawTexture (new Rect(0.0f, 0.0f, Screen.width, Screen.height), tex_GameOver);
				if(fadeOutAlpha <= 0) {
					text_LevelFeedback.gameObject.SetActive(true);
				}
			} else if(textFadeInAlpha < 1) {
				
				// FADE IN TEXT
				textFadeInAlpha += Time.deltaTime*0.5f;
				text_LevelFeedback.color = new Color(0.38f, 0.64f, 0.65f,textFadeInAlpha);
			} else if(textFadeOutAlpha >= 0) {
				
				// FADE OUT TEXT
				textFadeOutAlpha -= Time.deltaTime*0.5f;
				text_LevelFeedback.color = new Color(0.38f, 0.64f, 0.65f,textFadeOutAlpha);
			} else if(levelCompleted) {
				
				// RELEASE THE LOCK - CLEAR THE TEXTURES
				isRunningSequence = false;
				// On the last level the pause menu opens instead of loading a next level.
				if(lastLevel) {
					
					gameObject.transform.position 							= new Vector2(20.0f, gameObject.transform.position.y);
					gObj_PauseMenu.SetActive(true);
					
				} else {
					GameSession.Instance.RestartLevel(true);
				}
				
				showGameOverTexture = false;
				
			} else {
				// BLOCK END OVERLAY IS FADING IN
				if(fadeInAlpha < 1) {
					if(text_LevelFeedback.gameObject.activeInHierarchy) {
						text_LevelFeedback.gameObject.SetActive(false);
					}
					GUI.color = Color.white;
					fadeInAlpha += Time.deltaTime*0.3f;
					GUI.color = new Color(1,1,1,fadeInAlpha);
					GUI.DrawTexture (new Rect(0.0f, 0.0f, Screen.width, Screen.height), tex_StartLevel);
					// When the start image is fully opaque the level restarts behind it.
					if(fadeInAlpha >= 1) {
						GameSession.Instance.RestartLevel(false);
					}
				}
			}
		}
	}
	
	// UPDATE THE LEVEL STATS
	public void UpdateLevelStats() {
		GameSession.Instance.UpdateLevel(movesUsed, blocksLeft, sessionTime);
	}
	
	// DESTROY BLOCK INSIDE
	void DestroyBlockAndArrangeGrid (Block block) {
		
		// GET POSITION IN ARRAY
		int _x													= (int) block.boardLocation.x;
		int _y													= (int) block.boardLocation.y;
		
		// NULL THE BLOCK IT WAS IN
		boardBlocks[_x,_y] 										= null;
		
		// DESTROY GAMEOBJECT
		Destroy (block.gameObject);
				
		// INCREMENT CURRENT DESTROYED
		blocksDestroyed++;

		// ARRANGE THE GRID - MOVING BLOCKS
		if(gameOrientation == GameOrientation.Up) {
			// y stops at ROW_COUNT - 2 so that y + 1 stays inside the array.
			for (int y = _y; y <= ROW_COUNT - 2; ++y) {
				if (boardBlocks[_x,y+1] != null) {
					
					// SET THE ABOVE BLOCK TO BLOCK THE ONE IN THE ARRAY
					var tmpBlock										= boardBlocks[_x,y+1];
					
					// NULL THE ONE THAT WAS THERE
					boardBlocks[_x,y+1] 								= null;
					
					// SET BOARD LOCATION
					tmpBlock.SetBoardLocation(_x,y);
					
					// MOVE TO POSITION
					tmpBlock.MoveToPosition(blockPositions[_x,y]);
					
					// SET IN NEW POSITION
					boardBlocks[_x,y] 									= tmpBlock;
				} else {
					// NO MORE BLOCKS TO PULL DOWN IN THIS COLUMN BREAK
					break;
				}
			}
		} else if(gameOrientation == GameOrientation.Down) {
			for (int y = _y; y > 0; --y) {
				if (boardBlocks[_x,y-1] != null) {
					
					// SET THE ABOVE BLOCK TO BLOCK THE ONE IN THE ARRAY
					var tmpBlock										= boardBlocks[_x,y-1];
					
					// NULL THE ONE THAT WAS THERE
					boardBlocks[_x,y-1] 								= null;
					
					// SET BOARD LOCATION
					tmpBlock.SetBoardLocation(_x,y);
					
					// MOVE TO POSITION
					tmpBlock.MoveToPosition(blockPositions[_x,y]);
					
					// SET IN NEW POSITION
					boardBlocks[_x,y] 									= tmpBlock;
				} else {
					// NO MORE BLOCKS TO PULL DOWN IN THIS COLUMN BREAK
					break;
				}
			}			
		} else if(gameOrientation == GameOrientation.Left) {	
			for (int x = _x; x <= COL_COUNT - 2; ++x) {
				if (boardBlocks[x+1,_y] != null) {
					
					// SET THE ABOVE BLOCK TO BLOCK THE ONE IN THE ARRAY
					var tmpBlock										= boardBlocks[x+1,_y];
					
					// NULL THE ONE THAT WAS THERE
					boardBlocks[x+1,_y] 								= null;
					
					// SET BOARD LOCATION
					tmpBlock.SetBoardLocation(x,_y);
					
					// MOVE TO POSITION
					tmpBlock.MoveToPosition(blockPositions[x,_y]);
					
					// SET IN NEW POSITION
					boardBlocks[x,_y] 									= tmpBlock;
				} else {
					// NO MORE BLOCKS TO PULL DOWN IN THIS COLUMN BREAK
					break;
				}
			}
		} else if(gameOrientation == GameOrientation.Right) {		
			for (int x = _x; x > 0; --x) {
				if (boardBlocks[x-1,_y] != null) {
					
					// SET THE ABOVE BLOCK TO BLOCK THE ONE IN THE ARRAY
					var tmpBlock										= boardBlocks[x-1,_y];
					
					// NULL THE ONE THAT WAS THERE
					boardBlocks[x-1,_y] 								= null;
					
					// SET BOARD LOCATION
					tmpBlock.SetBoardLocation(x,_y);
					
					// MOVE TO POSITION
					tmpBlock.MoveToPosition(blockPositions[x,_y]);
					
					// SET IN NEW POSITION
					boardBlocks[x,_y] 									= tmpBlock;
				} else {
					// NO MORE BLOCKS TO PULL DOWN IN THIS COLUMN BREAK
					break;
				}
			}			
		}
	}

	// APPLICATION BEING PAUSED
	void OnApplicationPause(bool paused) {
		// Stats are saved when the app goes to the background and corrected again when it returns.
		if(paused) {
			GameSession.Instance.UpdateLevel(movesUsed, blocksLeft, sessionTime);
		} else {		
			GameSession.Instance.FixResumeStats(movesUsed, blocksLeft, sessionTime);
		}
	}

	// RECURSIVE FUNCTION
	void GetNeighbouringBlocksOfSameColour (Block block, List<Block> result) {
		// IF THE LIST ALREADY CONTAINS IT RETURN AS IT HAS ALREADY BEEN PROCESSED
		if(result.Contains(block)) {
			return;
		}
				
		// INIT AND ADD FIRST ONE - THE ONE THAT WAS TOUCHED
		result.Add(block);

		// GET BLOCK LOCATION
		Vector2 boardLocation 				= block.boardLocation;
		
		// DEFINE THE RELATIVE LOCATION OF ALL THE THINGS AROUND IT
		Vector2 left 						= new Vector2(boardLocation.x - 1, boardLocation.y);
		Vector2 right 						= new Vector2(boardLocation.x + 1, boardLocation.y);
		Vector2 below 						= new Vector2(boardLocation.x, boardLocation.y -1);
		Vector2 above 						= new Vector2(boardLocation.x, boardLocation.y +1);
		
		// LOOP AND RECURSIVELY CALL ALL THE BLOCKS SURROUNDING THE ONE SELECTED
		
		Vector2[] neighbours 				= { above, below, right, left };
		for(int i=0;i<4;i++) {
			// IF THE BLOCKS ARE VALID - DON'T PROCESS IF WE ARE CLICKING ON THE WALL
			if(IsOnBoard (neighbours[i])) {
				Block nextBlock 				= boardBlocks[(int) neighbours[i].x, (int) neighbours[i].y];
				// SEE IF THE BLOCK HAS BEEN DESTROYED ALREADY OR STOPPED LEAVING NULL
				if(nextBlock == null) {
					continue;
				}
				
				// IF THE BLOCKS ARE THE SAME TYPE - RECURSIVELY CALL AND ADD TO THE LIST
				if(nextBlock.Type == block.Type) {
					GetNeighbouringBlocksOfSameColour(nextBlock, result);
				}
			}
		}
	}
		
	// CHECK IF THE BLOCK IS ON THE BOARD
	protected bool IsOnBoard (Vector2 boardLocation) {
		if((boardLocation.x >= 0 && boardLocation.x < COL_COUNT) && (boardLocation.y >= 0 && boardLocation.y < ROW_COUNT)) {
			return true;
		} else {
			return false;
		}
	}
	
	// GET THE BLOCK FROM THE SCREEN GIVEN A POSITION
	public Block GetBlockAtPosition (Vector2 position) {
		// CHECK THE RECTANGLE FIRST
		if(!rect_TheBoard.Contains(position)) {
			return null;
		}
		
		// STOPS THE BOUNDS OF THE BOARD FROM BEING ASSESSED THEN REDUCE THE SIZE TO THE GRID
		position								-= new Vector2(rect_TheBoard.x, rect_TheBoard.y);
		position								/= blockSize;
		
		// CALCULATE THE POSITION IN THE GRID ARRAY
		int x 									= (int) (position.x);
		int y 									= (int) (position.y);
		
		// MAKE SURE THE BOARD IS IN BOUNDS
		if(x >= 0 && x < COL_COUNT && y >= 0 && y < ROW_COUNT) {
			return boardBlocks[x,y];
		}
		return null;
	}

	// SOLELY FOR GAME BOARD GENERATION
	// GET ALL OF THE CLUSTERS - IMPORTANT THIS CALLS SELECT SINGLES METHOD TOO
	List<Block> GetAllClusters () {
		return GetAllClusters (null);
	}
	
	List<Block> GetAllClusters (List<Block> singleBlocks) {
		// STORES ALL THE BLOCKS THAT MAKE UP A CLUSTER
		List<Block> visited 					= new List<Block>();
		
		// HOLDS EACH CLUSTER TO RETURN - BE CAREFUL IF A CLUSTER WITH 3 BLOCKS BLOCKS IN IS MADE BY BOARD IT MIGHT LEAVE SINGLES
		List<Block> clusterInGrid 				= new List<Block>();
		
		// LOOP O/S BOARD BLOCKS
		for (int x = 0; x < COL_COUNT; ++x) {
			for (int y = 0; y < ROW_COUNT; ++y) {
				// CHECK NOT NULL
				Block block 					= boardBlocks[x,y];
				if(block == null) {
					continue;
				}
				
				// IF THE LIST ALREADY CONTAINS THE BLOCK IGNORE AS IT WILL BELONG TO ANOTHER CLUSTER
				if(visited.Contains(block)) {
					continue;
				}
				
				// LIST AND ADD
				List<Block> listForClusters 	= new List<Block>();
				GetNeighbouringBlocksOfSameColour(block, listForClusters);
				// Every block in a found group is marked visited, so each group is collected only
				// once.
				visited.AddRange(listForClusters);
				
				BlockType _blockColour			= block.Type;
				
				// CHECK IF THIS IS A CLUSTER
				if(listForClusters.Count >= 3 && _blockColour != BlockType.None && _blockColour <= BlockType.Purple) {
					
					// COLLECT SINGLES FOR BOARD CREATION
					if(singleBlocks != null) {
						// One random member of each cluster is recorded for board generation.
						singleBlocks.Add(listForClusters[getRandom.Next(listForClusters.Count)]);
					}
					
					clusterInGrid.AddRange(listForClusters);
				}
			}		
		}
		return clusterInGrid;
	}
}
