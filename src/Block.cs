/*
 * A grid-game board piece that tracks its grid cell, a movement state and a colour type, and shows
 * each of these on its SpriteRenderer. Setting Type tints the sprite's material. The palette is
 * fixed when the "ColourMode" preference is 1, and otherwise is chosen from GameSession's current
 * level. When colour-blind mode is on, setting Type also turns on a symbol child object.
 * MoveToPosition starts a coroutine that slides the block toward a target, holding the Moving
 * state and then setting Stopped. sr_this is cached in Start, but the Type setter fetches it
 * itself so that Type can be assigned before Start has run.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour {
    [Header("Block Sprites")]
	public Sprite sprite_Normal;
	public Sprite sprite_Falling;

	[Header("ColourBlind Sprites")]
	public GameObject gObj_b;
	public GameObject gObj_l;
	public GameObject gObj_o;
	public GameObject gObj_x;

	[Header("Game Grid")]
    public Vector2 boardLocation = new Vector2(0, 0);
	BlockState blockState;

    #region Public Variables
    /// <summary>
    /// Assigning goes through SetBlockState, so Moving and Stopped also swap the sprite, while
    /// other states are only recorded.
    /// </summary>
    public BlockState State
    {
        get
        {
            return blockState;
        }
        set
        {
            SetBlockState(value);
        }
    }

	BlockType blockType;
	/// <summary>
	/// Assigning stores the type and recolours the material at once, using whatever palette
	/// settings hold at that moment.
	/// </summary>
	public BlockType Type
	{
		get
		{
			return blockType;
		}
		set                        
		{
			SetBlockColour(value);
		}
	}
	#endregion

	#region Private Variables
	SpriteRenderer sr_this;
    
	/// <summary>
	/// World-space slide target. MoveToPosition forces z to 0, and SlideBlock compares the
	/// transform's position against this value.
	/// </summary>
	Vector3 blockPosition = new Vector3();
	bool moveBlock = false;
	#endregion


	#region Startup, Primary updates
	void Start() 
	{
        sr_this = this.GetComponent<SpriteRenderer>();
                       

	}

	void Update()
	{
	}
	#endregion

	#region Utility Functions
	/// <summary>
	/// Only the grid coordinates change here and the block does not move in the world. Any block
	/// whose state is not None switches to Moving, showing the falling sprite, until something such
	/// as a finished slide sets another state.
	/// </summary>
	public void SetBoardLocation(int x, int y)
	{
		boardLocation.x = x;
		boardLocation.y = y;

		if (State != BlockState.None)
		{
			SetBlockState(BlockState.Moving);
		}
	
	}

	/// <summary>
	/// Snaps the block straight to newPos with no slide. Destroyed is not handled in
	/// SetBlockState's switch, so the sprite is left as it is. The black tint lasts only until Type
	/// is set again, because that recolours the material.
	/// </summary>
	public void DestroyBlock(int x, int y,Vector2 newPos)
	{
		boardLocation.x = x;
		boardLocation.y = y;
		blockPosition = newPos;
		transform.position = blockPosition;

		SetBlockState(BlockState.Destroyed);

        sr_this.material.color = Color.black;
    }

	/// <summary>
	/// StartCoroutine does not stop an earlier slide, so a new call starts another coroutine
	/// running alongside any that are still active.
	/// </summary>
	public  void MoveToPosition(Vector2 newPos)
	{
		blockPosition = new Vector3(newPos.x, newPos.y, 0);
		StartCoroutine(SlideBlock());
	}
	#endregion

	#region Coroutine Functions

	IEnumerator SlideBlock()
	{
		// Each frame lerps from the current position toward the target by time, and time grows by
		// deltaTime/0.2, reaching 1 after about 0.2 seconds. At 60 fps it grows by about 0.083 per
		// frame. Because the start point is the current position, each step covers a growing share
		// of what remains.
		float time = 0f;
		float animationDuration = 0.2f;
		// The loop ends once time reaches 1 or the position equals the target exactly.
		while (time < 1f && transform.position != blockPosition)
		{
			// This is set again on every frame, so the falling sprite is restored even if another
			// caller changed the state during the slide.
			SetBlockState(BlockState.Moving);
			transform.position = Vector3.Lerp(transform.position, blockPosition, time);
			time += Time.deltaTime / animationDuration;
			yield return null;
		}
        // This is also reached when the block already sits at the target and the loop body never
        // runs, so a zero-distance move still ends Stopped with the normal sprite.
        SetBlockState(BlockState.Stopped);
	}

	#endregion

	#region Private Functions
	void SetBlockColour(BlockType blocktype)
	{		
		blockType = blocktype;

        if(!sr_this)
        {
            sr_this = this.GetComponent<SpriteRenderer>();
        }

        // GetInt returns 0 for a missing key, so any value other than 1, including an unset
        // preference, uses the level-based palette.
        if(PlayerPrefs.GetInt("ColourMode") == 1)
        {
            CreateColourBlocks();
        }
        else
        {
            CreateHueBlocks();
        }


        // Symbols are only ever switched on here, never off. Types without a symbol, such as
        // Purple, show none.
        if(GameSession.Instance.colourBlind)
        {
            SetupColourBlind();
        }
    }

	/// <summary>
	/// Maps each of four types to one symbol object.
	/// </summary>
	void SetupColourBlind()
	{
		switch (blockType)
		{
			case BlockType.Red:
				gObj_b.SetActive(true);			
				break;
			case BlockType.Blue:
				gObj_l.SetActive(true);
				break;
			case BlockType.Green:
				gObj_o.SetActive(true);
				break;
			case BlockType.Yellow:
				gObj_x.SetActive(true);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Level-independent palette. The tints do not follow the type names, for example Red is drawn
	/// with (0, 188, 213), so rely on the values rather than the names.
	/// </summary>
	void CreateColourBlocks()
	{
        switch (blockType)
        {
            case BlockType.Red:
                sr_this.material.color = new Color32(0, 188, 213, 255);//light blue, cyan
                break;
            case BlockType.Blue:
                sr_this.material.color = new Color32(171, 70, 188, 255);//purple
                break;
            case BlockType.Green:
                sr_this.material.color = new Color32(68, 224, 133, 255);//green
                break;
            case BlockType.Yellow:
                sr_this.material.color = new Color32(217, 68, 49, 255);//deep orange
                break;
            case BlockType.Purple:
				sr_this.material.color = new Color32(254, 193, 5, 255);//yellow
				break;
                              
            default:
                break;
        }
    }


	/// <summary>
	/// Levels 0 to 20 are grouped by their remainder mod 5. For example, level 7 gives remainder 2
	/// and falls in the second group, and level 20 gives remainder 0 and joins the last group. Any
	/// other level matches no branch and leaves the material colour unchanged.
	/// </summary>
	void CreateHueBlocks()
	{
        int currentLevel = GameSession.Instance.currentLevel;

        if(currentLevel == 1 || currentLevel == 6 || currentLevel == 11 || currentLevel == 16 )
        {
            switch (blockType)
            {
                case BlockType.Red:
                    sr_this.material.color = new Color32(248, 187, 208, 255);
                    break;
                case BlockType.Blue:
                    sr_this.material.color = new Color32(233, 30, 99, 255); 
                    break;
                case BlockType.Green:
                    sr_this.material.color = new Color32(240, 98, 146, 255);
                    break;
                case BlockType.Yellow:
                    sr_this.material.color = new Color32(194, 24, 91, 255);  
                    break;
                case BlockType.Purple:
                    sr_this.material.color = new Color32(136, 14, 79, 255);
                    break;
            }
        }
        else if(currentLevel == 2 || currentLevel == 7 || currentLevel == 12 || currentLevel == 17)//basic cyan
        {
            switch (blockType)
            {
                case BlockType.Red:
                    sr_this.material.color = new Color32(153,230,240,255);
                    break;
                case BlockType.Blue:
                    sr_this.material.color = new Color32(103, 216, 232, 255);
                    break;
                case BlockType.Green:
                    sr_this.material.color = new Color32(46, 202, 225, 255);
                    break;
                case BlockType.Yellow:
                    sr_this.material.color = new Color32(0, 170, 193, 255);
                    break;
                case BlockType.Purple:
                    sr_this.material.color = new Color32(0, 127, 144, 255);
                    break;
            }
        }
        else if(currentLevel == 3 || currentLevel == 8 || currentLevel == 13 || currentLevel == 18)
        {
            switch (blockType)
            {
                case BlockType.Red:
                    sr_this.material.color = new Color32(225, 190, 231, 255);
                    break;
                case BlockType.Blue:
                    sr_this.material.color = new Color32(156, 39, 176, 255);
                    break;
                case BlockType.Green:
                    sr_this.material.color = new Color32(186, 104, 200, 255);
                    break;
                case BlockType.Yellow:
                    sr_this.material.color = new Color32(123, 31, 162, 255);
                    break;
                case BlockType.Purple:
                    sr_this.material.color = new Color32(74, 20, 140, 255);
                    break;
            }
        }
        else if(currentLevel == 4 || currentLevel == 9 || currentLevel == 14 || currentLevel == 19)
        {
            switch (blockType)
            {
                case BlockType.Red:
                    sr_this.material.color = new Color32(254,223,178,255);
                    break;
                case BlockType.Blue:
                    sr_this.material.color = new Color32(255,183,77,255);
                    break;
                case BlockType.Green:
                    sr_this.material.color = new Color32(255,152,0,255);
                    break;
                case BlockType.Yellow:
                    sr_this.material.color = new Color32(245,124,0,255);
                    break;
                case BlockType.Purple:
                    sr_this.material.color = new Color32(230,81,0,255);
                    break;

            }
        }
        else if(currentLevel == 0 || currentLevel == 5 || currentLevel == 10 || currentLevel == 15 || currentLevel == 20)
        {

            switch (blockType)
            {
                case BlockType.Red:
                    sr_this.material.color = new Color32(208, 217, 255, 255);
                    break;
                case BlockType.Blue:
                    sr_this.material.color = new Color32(86, 119, 252, 255);
                    break;
                case BlockType.Green:
                    sr_this.material.color = new Color32(145, 167, 255, 255);
                    break;
                case BlockType.Yellow:
                    sr_this.material.color = new Color32(69, 94, 222, 255);
                    break;
                case BlockType.Purple:
                    sr_this.material.color = new Color32(42, 53, 177, 255);
                    break;

            }
        }
    }

	/// <summary>
	/// Only Moving and Stopped change the sprite, while None, Destroyed and any other value keep
	/// the current one. The new state is stored in every case.
	/// </summary>
	void SetBlockState(BlockState newState)
	{
		switch (newState)
		{
			case BlockState.None:
				break;
			case BlockState.Moving:                    
				sr_this.sprite = sprite_Falling;
				break;
			case BlockState.Stopped:
                    sr_this.sprite = sprite_Normal;
                    break;
		
        }

		blockState = newState;
	}

	#endregion
}
